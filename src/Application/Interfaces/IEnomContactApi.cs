using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

internal interface IEnomContactApi
{
    /// <summary>
    /// The registrant and the WHOIS privacy state, read together.
    /// </summary>
    Task<EnomAnswer<EnomContacts>> GetContactsAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    /// <summary>
    /// Replaces the registrant only; the role contacts stay as they are.
    /// </summary>
    Task<EnomAnswer> SetRegistrantAsync(EnomAccount account, EnomDomainName name, EnomContactDetails registrant, CancellationToken ct);
}
