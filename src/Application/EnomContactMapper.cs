using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Hostpanel.Sdk.Plugins.Registrar;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using static Renrelia.Hostpanel.Plugins.Enom.Domain.EnomPhoneNumbers;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>
///     How the
///     <see cref="RegistrarContact" />
///     maps onto Enom OnDemand's contact block, and back - a third encoding of the host's fields, with
///     its own country rule.
/// </summary>
internal static class EnomContactMapper
{
    /// <summary>
    /// A two-letter country code, for example "us" or "US".
    /// </summary>
    private const int CountryCodeLength = 2;

    /// <summary>Maps a registrant to a FULL detail block; fails - refusing the block - where the contact isn't one this registrar can pass on.</summary>
    public static bool TryToEnom(RegistrarContact contact, [NotNullWhen(true)] out EnomContactDetails? converted)
    {
        // Null on every refusal, so callers only get a block when true is returned.
        converted = null;

        // Trimmed first, so " us " passes the length check and is sent as "US".
        var country = contact.Country.Trim();
        // These five must be non-blank. Address2, State and PostalCode may be blank.
        var required = new[] { contact.FirstName, contact.LastName, contact.Email, contact.Address1, contact.City };

        // Refuses a non-blank organisation, a country that isn't two ASCII letters ("u1" fails),
        // any blank required field, or a phone TryFormat won't take.
        if (country.Length != CountryCodeLength
            || !country.All(char.IsAsciiLetter)
            || !string.IsNullOrWhiteSpace(contact.Organization)
            || required.Any(string.IsNullOrWhiteSpace)
            || !TryFormat(contact.Phone, out var phone))
        {
            return false; // EO003-bound, so the refusal reads the same on every registrar
        }

        // Organization is always null here, since a non-blank one was refused above.
        converted = new EnomContactDetails(
            contact.FirstName.Trim(),
            contact.LastName.Trim(),
            null,
            contact.Email.Trim(),
            phone,
            contact.Address1.Trim(),
            NullIfBlank(contact.Address2),
            contact.City.Trim(),
            contact.State.Trim(),
            contact.PostalCode.Trim(),
            country.ToUpperInvariant());

        return true;
    }

    /// <summary>Maps the three roles to a FULL role block against the registrant; fails - refusing the block - where any role won't map.</summary>
    public static bool TryToEnom(RegistrarRoleContacts roles, EnomContactDetails registrant,
        [NotNullWhen(true)] out EnomRoleContacts? converted)
    {
        converted = null;

        // Stops at the first role that won't map, so no partial block is ever produced.
        if (!TryRole(roles.Technical, registrant, out var technical) ||
            !TryRole(roles.Admin, registrant, out var admin) ||
            !TryRole(roles.Billing, registrant, out var billing))
        {
            return false;
        }

        converted = new EnomRoleContacts(technical, admin, billing);

        return true;
    }

    private static bool TryRole(RegistrarContact? contact, EnomContactDetails registrant,
        [NotNullWhen(true)] out EnomContactDetails? converted)
    {
        // Preset so that a missing role falls back to the registrant. A failed mapping overwrites
        // it with null.
        converted = registrant;

        return contact is null || TryToEnom(contact, out converted);
    }

    /// <summary> Maps an Enom registrant back onto the host SDK contact. </summary>
    public static RegistrarContact ToHost(EnomContactDetails contact)
        => new(
            contact.FirstName,
            contact.LastName,
            contact.Organization,
            contact.Email,
            contact.Phone,
            contact.Address1,
            contact.Address2,
            contact.City,
            contact.State,
            contact.PostalCode,
            contact.Country);

    /// <summary>
    /// Whitespace-only text becomes null, and anything else is trimmed.
    /// </summary>
    private static string? NullIfBlank(string? text)
        => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}
