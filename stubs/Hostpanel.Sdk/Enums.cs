// Stand-in for the control panel's plug-in SDK (Hostpanel.Sdk), which no package registry serves.
namespace Hostpanel.Sdk.Plugins.Enums;

/// <summary>Why the panel's request was refused.</summary>
public enum RegistrarRefusalReason
{
    OperationRefused = 1,
    RegistrarNotConfigured,
    InsufficientBalance,
    TldNotSupportedByRegistrar,
    DomainNotAvailable,
    NameserversRejected,
    ContactRejected,
    DnsRecordRejected,
    TransferNotPossible,
    UnsupportedTermYears,
    InvalidDomainName,
    InvalidNameserver,
    IncompleteContact,
    NotRecognised,
    RequestedOperationNotSupported,
    UnacceptableInput,
    InvalidDnsRecord,
    ValidationFailed,
}

public enum RegistrarDnsRecordType
{
    A = 1,
    Aaaa,
    Cname,
    Mx,
    Txt,
    DnsUrlForward,
    DynamicDns,
}

public enum RegistrarAvailabilityReason
{
    Registered = 1,
}

/// <summary>Why an HTTP exchange through <c>PluginHttp</c> failed.</summary>
public enum PluginHttpFault
{
    Transport = 1,
    Timeout,
    TooLarge,
    RedirectedAway,
}
