/*
 * Reads a domain's registrant contact and WHOIS privacy flags from Enom, and replaces the
 * registrant contact, sending one command per operation through the shared transport. A transport
 * failure is returned as a failed answer before any body parsing. Registrant fields are read from
 * the "GetContacts" section under names prefixed with "Registrant".
 */
namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

using Application.Interfaces;
using Domain;
using Domain.Enums;

/// <summary>
/// Enom contact-management operations — the adapter behind <see cref="IEnomContactApi" />.
/// Reads a domain's registrant and WHOIS privacy state, and replaces the registrant contact.
/// </summary>
internal sealed class EnomContactClient : IEnomContactApi
{
    private readonly EnomTransport _transport;

    public EnomContactClient(EnomTransport transport) => _transport = transport;

    public async Task<EnomAnswer<EnomContacts>> GetContactsAsync(
        EnomAccount account,
        EnomDomainName name,
        CancellationToken ct)
    {
        // The query carries only the domain name. The failure check below must come before any
        // access to the body.
        var reply = await _transport.SendAsync(account, EnomCommand.GetContacts, EnomQueries.For(name), ct);

        if (reply.Failure is { } failure)
            return EnomAnswer<EnomContacts>.Failed(failure);

        // All later lookups are scoped to the GetContacts section of the reply body.
        var scope = reply.Body.RequiredSection("GetContacts");
        // Each privacy flag that is absent reads as false through GetValueOrDefault.
        var privacy = new EnomPrivacyState(
            scope.Flag("WPPSAllowed").GetValueOrDefault(),
            scope.Flag("WPPSExists").GetValueOrDefault(),
            scope.Flag("WPPSEnabled").GetValueOrDefault());

        // No "Registrant" section means no registrant contact.
        var registrant = scope.Section("Registrant") is { } contact ? ReadContact(contact) : null;

        return EnomAnswer<EnomContacts>.Ok(new EnomContacts(registrant, privacy));
    }

    public async Task<EnomAnswer> SetRegistrantAsync(
        EnomAccount account,
        EnomDomainName name,
        EnomContactDetails registrant,
        CancellationToken ct)
    {
        // The domain query is tagged with ContactType REGISTRANT, and the new details are then
        // added under the "Registrant" name.
        var query = EnomQueries.AddContact(
            EnomQueries.For(name).Add("ContactType", "REGISTRANT"),
            "Registrant",
            registrant);

        var reply = await _transport.SendAsync(account, EnomCommand.Contacts, query, ct);
        // Only success or failure is reported; the reply body is not read.
        return reply.Failure is { } failure
            ? EnomAnswer.Failed(failure)
            : EnomAnswer.Ok();
    }

    /// <summary>
    /// Returns null for a blank contact. Otherwise missing required fields become empty strings,
    /// while OrganizationName and Address2 stay null.
    /// </summary>
    private static EnomContactDetails? ReadContact(EnomReader scope)
    {
        // A contact with no first name, last name or email is treated as blank.
        var first = Field(scope, "FirstName");
        var last = Field(scope, "LastName");
        var email = Field(scope, "EmailAddress");
        if (first is null && last is null && email is null)
            return null;

        return new EnomContactDetails(
            first ?? string.Empty,
            last ?? string.Empty,
            Field(scope, "OrganizationName"),
            email ?? string.Empty,
            Field(scope, "Phone") ?? string.Empty,
            Field(scope, "Address1") ?? string.Empty,
            Field(scope, "Address2"),
            Field(scope, "City") ?? string.Empty,
            Field(scope, "StateProvince") ?? string.Empty,
            Field(scope, "PostalCode") ?? string.Empty,
            Field(scope, "Country") ?? string.Empty);
    }

    /// <summary>
    /// Prefixes the field name, so "City" is read as "RegistrantCity".
    /// </summary>
    private static string? Field(EnomReader scope, string field) =>
        scope.Text("Registrant" + field);
}
