using System.Collections.Generic;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// Everything a single <c>NewOrder</c> call sends. Bundling it keeps the client
/// method well under the default parameter budget and gives the service layer
/// one object to assemble and then hand off.
/// </summary>
/// <param name="Name">The sanitised domain to register.</param>
/// <param name="Years">Registration period.</param>
/// <param name="AutoRenew">Whether the registry should renew the name at expiry.</param>
/// <param name="Nameservers">The nameserver set, or <c>null</c> to let Enom host them.</param>
/// <param name="Registrant">The owner's details, as the registry should record them.</param>
/// <param name="Roles">Contacts for the tech, admin and auxiliary-billing roles.</param>
/// <param name="ExtendedAttributes">Keyed free-form fields.</param>
internal sealed record EnomPurchase(
    EnomDomainName Name,
    int Years,
    bool AutoRenew,
    IReadOnlyList<string>? Nameservers,
    EnomContactDetails Registrant,
    EnomRoleContacts Roles,
    IReadOnlyDictionary<string, string>? ExtendedAttributes);

/// <summary>
/// Contact details for the tech, admin and auxiliary-billing roles.
/// </summary>
/// <param name="Tech">Technical contact.</param>
/// <param name="Admin">Administrative contact.</param>
/// <param name="AuxBilling">Auxiliary-billing contact.</param>
internal sealed record EnomRoleContacts(
    EnomContactDetails Tech,
    EnomContactDetails Admin,
    EnomContactDetails AuxBilling);
