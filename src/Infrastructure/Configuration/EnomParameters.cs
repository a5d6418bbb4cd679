namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure.Configuration;

/// <summary>The parameter names and fixed values sent to the registry, kept in one place.
/// Transport-level keys live beside them.</summary>
internal static class EnomParameters
{
    // Sent on every request
    public const string Command = "command";
    public const string Uid = "uid";
    public const string Pw = "pw";
    public const string ResponseType = "responsetype";
    public const string Xml = "xml";

    public const string Sld = "SLD";
    public const string Tld = "TLD";

    public const string Version = "Version";
    /// <summary>The <c>Version</c> sent with an availability check.</summary>
    public const int CheckVersion = 2;

    // DOMAIN INFORMATION
    public const string IncludeProperties = "IncludeProperties";

    // REGISTER DOMAIN
    public const string NumYears = "NumYears";
    public const string AllowQueuing = "AllowQueuing";
    public const string UseDns = "UseDNS";
    public const string DefaultDns = "default";
    /// <summary>
    /// A number is appended for each server, for example NS1 and NS2.
    /// </summary>
    public const string NameserverPrefix = "NS";

    // SET REGISTRAR LOCK
    public const string UnlockRegistrar = "UnlockRegistrar";

    // SET AUTO RENEW
    public const string RenewName = "RenewName";
    public const string RenewFlag = "RenewFlag";

    // CONTACTS
    public const string RegistrantPrefix = "Registrant";
    public const string TechPrefix = "Tech";
    public const string AdminPrefix = "Admin";
    public const string AuxBillingPrefix = "AuxBilling";

    // CONTACT TYPE
    public const string ContactType = "ContactType";
    public const string RegistrantContactType = "REGISTRANT";

    // SERVICES
    public const string Service = "Service";

    // DOMAIN RECORDS
    public const string HostNamePrefix = "HostName";
    /// <summary>
    /// These take a record index, so Address plus 1 gives Address1. That is the same text as a
    /// contact field, but contact fields always travel behind a role prefix, so the two stay apart.
    /// </summary>
    public const string RecordTypePrefix = "RecordType";
    public const string AddressPrefix = "Address";
    public const string MxPreferencePrefix = "MXPref";

    // EMAIL FORWARDING
    public const string ForwardToPrefix = "ForwardTo";

    // TRANSFER
    public const string OrderType = "OrderType";
    public const string AutoVerification = "Autoverification";
    public const string DomainCount = "DomainCount";
    /// <summary>
    /// Only the first slot is named because CreateAsync takes one transfer at a time, which means
    /// DomainCount stays at one.
    /// </summary>
    public const string FirstSld = "SLD1";
    public const string FirstTld = "TLD1";
    public const string FirstAuthInfo = "AuthInfo1";

    // SET REGISTRAR LOCK
    public const string Lock = "Lock";

    // TRANSFER ORDERS BY DOMAIN
    public const string TransferOrderId = "TransferOrderID";

    // SEND AUTH INFO
    public const string EmailEpp = "EmailEPP";

    // The registry spells this parameter RunSynchAutoInfo.
    public const string RunSynchAuthInfo = "RunSynchAutoInfo";
    /// <summary>
    /// Capitalised "True", unlike EnomElements.DoneValue ("true"), which is read from replies.
    /// </summary>
    public const string True = "True";

    /// <summary>Always one year: upgrades bill per service, not per year of domain term.</summary>
    public const int ServiceYears = 1;

    // FIND DOMAIN NAMES
    public const string Start = "Start";
    public const string Display = "Display";
    /// <summary>
    /// Paging counts from one, so Start begins at 1, not 0.
    /// </summary>
    public const int FirstIndex = 1;
}
