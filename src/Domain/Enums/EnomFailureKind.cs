namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

/// <summary>The kinds of refusal the registry answers with, as shown to an operator.</summary>
internal enum EnomFailureKind
{
    /// <summary>
    /// Refusals only. Calls that got no answer use EnomApiFault. Zero names no kind.
    /// </summary>
    NotAuthenticated = 1,
    AccessDenied = 2,
    InsufficientFunds = 3,
    /// <summary>The name is registered, but not by this account.</summary>
    DomainNotHeld = 4,
    TldNotSupported = 5,
    DomainTaken = 6,
    NameserverRejected = 7,
    ContactRejected = 8,
    DnsRecordRejected = 9,
    EppRejected = 10,
    PolicyViolation = 11,
    ServiceNotOffered = 12,
}
