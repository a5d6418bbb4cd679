namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

/// <summary>
/// Starts at 1, so default(EnomCommand) names no command.
/// </summary>
internal enum EnomCommand
{
    // DOMAIN: availability, registration, lifecycle
    Check = 1,
    GetDomainInfo = 2,
    Purchase = 3,
    Extend = 4,

    // DOMAIN: the use of the delegation
    GetDns = 5,
    ModifyNs = 6,

    // DOMAIN: registrar lock
    GetRegLock = 7,
    SetRegLock = 8,

    // DOMAIN: auto-renew
    GetRenew = 9,
    SetRenew = 10,

    // DOMAIN: contacts
    GetContacts = 11,
    Contacts = 12,

    // ACCOUNT
    GetBalance = 14,

    // UPGRADES: whois privacy and email forwarding
    PurchaseServices = 15,
    EnableServices = 16,
    DisableServices = 17,

    // DOMAIN: records by name
    GetHosts = 18,
    SetHosts = 19,

    // DOMAIN: email forwarding
    GetForwarding = 20,
    Forwarding = 21,

    // TRANSFER
    TpCreateOrder = 22,
    TpGetOrdersByDomain = 23,
    TpCancelOrder = 24,
    SynchAuthInfo = 25,

    GetRegistrationStatus = 26,

    // PRICING
    PeGetDomainPricing = 27,

    // DOMAIN: TLD-specific registration requirements
    GetExtAttributes = 28,

    // DOMAIN: portfolio
    GetDomains = 29,
}
