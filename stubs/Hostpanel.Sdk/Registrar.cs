// Stand-in for the control panel's plug-in SDK (Hostpanel.Sdk), which no package registry serves.
using Hostpanel.Sdk.Plugins.Enums;

namespace Hostpanel.Sdk.Plugins.Registrar;

/// <summary>The registrar account a request acts for, as saved on the panel's registrar module.</summary>
public sealed record RegistrarConnection(string? AccountName, string? ApiKey, string? ApiSecret, string? Username,
    bool TestMode);

/// <summary>A domain the panel knows, by its name and the name it shows.</summary>
public sealed record RegistrarDomain(string Name, string DisplayName);

public sealed record RegistrarContact(
    string FirstName,
    string LastName,
    string? Organization,
    string Email,
    string Phone,
    string Address1,
    string? Address2,
    string City,
    string State,
    string PostalCode,
    string Country);

/// <summary>The role contacts of an order; a missing role falls back to the registrant.</summary>
public sealed record RegistrarRoleContacts(RegistrarContact? Technical, RegistrarContact? Admin, RegistrarContact? Billing)
{
    public static RegistrarRoleContacts None { get; } = new(null, null, null);
}

public sealed record RegistrarDnsRecord(string? Id, RegistrarDnsRecordType Type, string Host, string Value, int Ttl,
    int? Priority);

public sealed record RegistrarEmailForwardingRule(string Source, string Destination);

/// <summary>A registration, renewal or transfer as the panel records it.</summary>
public sealed record RegistrarOrder(string DomainName, DateTimeOffset? ExpiresAt, bool Pending);

public sealed record RegistrarAvailability(bool Available)
{
    public RegistrarAvailabilityReason? Reason { get; init; }
}

public sealed record RegistrarEppCode(string Code);

/// <summary>A TLD's prices in one currency, keyed by the term in years.</summary>
public sealed record RegistrarTldPricing(string Tld, string Currency, IReadOnlyDictionary<int, decimal> Register,
    IReadOnlyDictionary<int, decimal> Transfer, IReadOnlyDictionary<int, decimal> Renew);

public sealed record RegistrarListedDomain(RegistrarDomain Domain, DateTimeOffset? ExpiresAt);

/// <summary>One page of the account's domains; a null cursor ends the list.</summary>
public sealed record RegistrarDomainPage(IReadOnlyList<RegistrarListedDomain> Domains, string? NextCursor);

public sealed record RegistrarTestConnectionContext(RegistrarConnection Connection);

public record RegistrarConnectionContext
{
    public RegistrarConnection Connection { get; init; } = null!;
}

public sealed record RegistrarPricingContext : RegistrarConnectionContext;

public sealed record RegistrarDomainListContext : RegistrarConnectionContext
{
    public string? Cursor { get; init; }
}

public sealed record RegistrarAvailabilityContext : RegistrarConnectionContext
{
    public string DomainName { get; init; } = "";
}

public sealed record RegistrarRegisterContext : RegistrarConnectionContext
{
    public string DomainName { get; init; } = "";
    public int Years { get; init; } = 1;
    public IReadOnlyList<string> Nameservers { get; init; } = [];
    public RegistrarContact Contact { get; init; } = null!;
    public RegistrarRoleContacts RoleContacts { get; init; } = RegistrarRoleContacts.None;
    public bool WhoisPrivacy { get; init; }
    public bool AutoRenew { get; init; }
    public IReadOnlyDictionary<string, string> ExtendedAttributes { get; init; } = new Dictionary<string, string>();
}

public sealed record RegistrarTransferContext : RegistrarConnectionContext
{
    public string DomainName { get; init; } = "";
    public string AuthorizationCode { get; init; } = "";
    public RegistrarContact Contact { get; init; } = null!;
    public RegistrarRoleContacts RoleContacts { get; init; } = RegistrarRoleContacts.None;
    public IReadOnlyDictionary<string, string> ExtendedAttributes { get; init; } = new Dictionary<string, string>();
}

public record RegistrarDomainContext : RegistrarConnectionContext
{
    public RegistrarDomain Domain { get; init; } = null!;
}

public sealed record RegistrarRenewContext : RegistrarDomainContext
{
    public int Years { get; init; } = 1;
    public DateTimeOffset? CurrentExpiresAt { get; init; }
}

public sealed record RegistrarFlagContext : RegistrarDomainContext
{
    public bool Enabled { get; init; }
}

public sealed record RegistrarNameserversContext : RegistrarDomainContext
{
    public IReadOnlyList<string> Nameservers { get; init; } = [];
}

public sealed record RegistrarContactContext : RegistrarDomainContext
{
    public RegistrarContact Contact { get; init; } = null!;
    public RegistrarRoleContacts RoleContacts { get; init; } = RegistrarRoleContacts.None;
    public IReadOnlyDictionary<string, string> ExtendedAttributes { get; init; } = new Dictionary<string, string>();
}

public sealed record RegistrarDnsRecordContext : RegistrarDomainContext
{
    public RegistrarDnsRecord Record { get; init; } = null!;
}

public sealed record RegistrarDnsRecordUpdateContext : RegistrarDomainContext
{
    public RegistrarDnsRecord Current { get; init; } = null!;
    public RegistrarDnsRecord Updated { get; init; } = null!;
}

public sealed record RegistrarDnsRecordRemovalContext : RegistrarDomainContext
{
    public RegistrarDnsRecord Record { get; init; } = null!;
}

public sealed record RegistrarEmailForwardingRuleContext : RegistrarDomainContext
{
    public RegistrarEmailForwardingRule Rule { get; init; } = null!;
}

public sealed record RegistrarEmailForwardingRemovalContext : RegistrarDomainContext
{
    public string Source { get; init; } = "";
}
