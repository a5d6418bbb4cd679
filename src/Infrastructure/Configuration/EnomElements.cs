/*
 * Collects the element names used to read replies, grouped by the command whose reply holds them.
 * XML element names are case-sensitive, so these must match exactly. Some are capitalised and
 * others lower-case, which is why one word can appear twice for different elements, as Domain and
 * ListedDomain do.
 */
namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure.Configuration;

/// <summary>The element names of an Enom reply — the registry's vocabulary, not this module's.</summary>
internal static class EnomElements
{
    /// <summary>
    /// The document element that every reply is wrapped in.
    /// </summary>
    public const string Root = "interface-response";

    public const string ErrorCount = "ErrCount";
    public const string Done = "Done";
    /// <summary>
    /// The text Done holds in a finished reply, kept as a lower-case string to compare against
    /// rather than a parsed bool.
    /// </summary>
    public const string DoneValue = "true";
    public const string ResponseNumber = "ResponseNumber";
    public const string RrpCode = "RRPCode";

    // DOMAINS
    public const string Domains = "Domains";
    public const string Domain = "Domain";
    public const string IsPremium = "IsPremium";
    public const string IsPlatinum = "IsPlatinum";
    public const string IsEap = "IsEAP";
    public const string Properties = "Properties";
    public const string MinRegYear = "MinRegYear";
    public const string MaxRegYear = "MaxRegYear";
    public const string AllowWpps = "AllowWPPS";
    public const string OrderStatus = "OrderStatus";
    public const string DomainInfo = "DomainInfo";
    /// <summary>
    /// Refers to the element named Registered, not to one named RegisteredStatus.
    /// </summary>
    public const string RegisteredStatus = "Registered";
    public const string RegistryExpDate = "RegistryExpDate";

    // REGISTRATION
    public const string GetDomainInfo = "GetDomainInfo";
    /// <summary>
    /// The GetDomainInfo elements are lower-case, unlike those in the DOMAINS block above.
    /// </summary>
    public const string Status = "status";
    public const string Expiration = "expiration";
    public const string RegistrationStatus = "registrationstatus";
    public const string RegLock = "reg-lock";
    public const string AutoRenew = "auto-renew";
    /// <summary>
    /// The same text also appears in EnomParameters as a request parameter; changing one leaves the
    /// other as it was.
    /// </summary>
    public const string RenewName = "RenewName";
    /// <summary>
    /// dns and UseDNS are separate elements that differ in case as well as in spelling. UseDNS also
    /// appears in EnomParameters.
    /// </summary>
    public const string Dns = "dns";
    public const string UseDns = "UseDNS";
    public const string Attributes = "Attributes";
    public const string Attribute = "Attribute";
    /// <summary>
    /// Attribute children are read by these short names, so AttributeName is plain Name.
    /// </summary>
    public const string AttributeName = "Name";
    public const string AttributeRequired = "Required";
    public const string AttributeOptions = "Options";
    public const string AttributeOption = "Option";
    public const string AttributeOptionValue = "Value";

    // CONTACTS
    public const string GetContacts = "GetContacts";
    public const string Registrant = "Registrant";

    // WHOIS PRIVACY
    public const string WppsAllowed = "WPPSAllowed";
    public const string WppsExists = "WPPSExists";
    public const string WppsEnabled = "WPPSEnabled";

    // RECORDS
    public const string Host = "host";
    /// <summary>
    /// Each host element's children are lower-case; mxpref holds the MX preference.
    /// </summary>
    public const string HostName = "name";
    public const string HostType = "type";
    public const string HostAddress = "address";
    public const string HostPreference = "mxpref";

    // EMAIL FORWARDING
    public const string ForwardingRule = "eforward";
    /// <summary>
    /// In forwarding replies, eforward marks a rule, and alias and forward-to are the names read
    /// within it.
    /// </summary>
    public const string Alias = "alias";
    public const string ForwardTo = "forward-to";
    public const string EmailForwardingEnabled = "EmailForwardingEnabled";

    // TRANSFER
    public const string TransferOrder = "TransferOrder";
    /// <summary>
    /// transferorderid and statusid are lower-case, unlike TransferOrder.
    /// </summary>
    public const string TransferOrderId = "transferorderid";
    public const string StatusId = "statusid";

    // PORTFOLIO
    public const string DomainCount = "DomainCount";
    public const string DomainList = "domain-list";
    /// <summary>
    /// The lower-case domain inside domain-list, distinct from the capitalised Domain above.
    /// </summary>
    public const string ListedDomain = "domain";
    public const string ListedSld = "sld";
    public const string ListedTld = "tld";
    public const string ExpirationDate = "expiration-date";
    public const string NextRecords = "NextRecords";

    // PRICING
    public const string PriceStructure = "pricestructure";
    public const string PriceProduct = "product";
    /// <summary>
    /// Shares the text tld with ListedTld; each is kept with its own reply so either can change
    /// alone.
    /// </summary>
    public const string PriceTld = "tld";
    /// <summary>
    /// Each of the three reseller prices, for register, renew and transfer, is paired with its own
    /// enabled flag.
    /// </summary>
    public const string ResellerRegisterPrice = "resellerpricereg";
    public const string RegisterEnabled = "registerenabled";
    public const string ResellerRenewPrice = "resellerpricerenew";
    public const string RenewEnabled = "renewenabled";
    public const string ResellerTransferPrice = "resellerpricetran";
    public const string TransferEnabled = "transferenabled";
}
