using System.Collections.Generic;
using System.Text;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
///     One order to bring a domain in under the sponsored schemas (PP). Carries the authorisation code the losing
///     registrar issued — a secret, and so redacted from every rendering.
/// </summary>
/// <remarks>
///     PP inherits its schema from PE_ACCT.PE_SCHEMA (there is no Schema parameter on this call), so the registrant detail
///     must already have been set on the domain through NC=1 — see the note on <see cref="EnomContactApi.SetRegistrantAsync" />.
/// </remarks>
/// <param name="Name">the domain to transfer in</param>
/// <param name="AuthorizationCode">the code the losing registrar issued; sent verbatim</param>
/// <param name="Registrant">the registrant detail to ride the order</param>
/// <param name="Roles">the role contacts to ride the order; never null — <see cref="EnomRoleContacts.None" /> when there are none</param>
/// <param name="ExtendedAttributes">additive ED_* attributes; never null</param>
internal sealed record EnomTransferPurchase(
    EnomDomainName Name,
    string AuthorizationCode,
    EnomContactDetails Registrant,
    EnomRoleContacts Roles,
    IReadOnlyDictionary<string, string> ExtendedAttributes)
{
    /// <summary>
    /// Replaces the record's generated member listing so ToString never shows the authorisation
    /// code. Roles and ExtendedAttributes are not rendered either.
    /// </summary>
    private bool PrintMembers(StringBuilder builder)
    {
        // Everything but the authorisation code — that one is a secret and never belongs in a log line.
        builder.Append("Name = ").Append(Name.Full);
        builder.Append(", AuthorizationCode = ").Append("***"); // a secret — see above
        // Rendered through the registrant's own ToString.
        builder.Append(", Registrant = ").Append(Registrant);

        // Returning true tells the generated ToString that members were written, so it adds the
        // separator before the closing brace.
        return true;
    }
}
