using System.Globalization;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>The shared fragments of the Enom outbound query: the name scope, the contact-role blocks, the extended
/// attributes and the numbered-sequence naming, in their one exact shape.</summary>
internal static class EnomQueries
{
    /// <summary>The query of a request scoped to one name.</summary>
    public static EnomQuery For(EnomDomainName name) => new EnomQuery().Add("SLD", name.Sld).Add("TLD", name.Tld);

    /// <summary>Appends one role's contact under its wire prefix; empty optionals are omitted, never sent.</summary>
    public static EnomQuery AddContact(this EnomQuery query, string prefix, EnomContactDetails contact) =>
        query.Add(prefix + "FirstName", contact.FirstName).Add(prefix + "LastName", contact.LastName)
            .AddIfPresent(prefix + "OrganizationName", contact.Organization).Add(prefix + "Address1", contact.Address1).AddIfPresent(prefix + "Address2", contact.Address2)
            .Add(prefix + "City", contact.City).AddIfPresent(prefix + "StateProvince", contact.State).AddIfPresent(prefix + "PostalCode", contact.PostalCode)
            .Add(prefix + "Country", contact.Country).Add(prefix + "EmailAddress", contact.Email).Add(prefix + "Phone", contact.Phone);

    /// <summary>All three role blocks: Tech, Admin and AuxBilling (Enom's own name for Billing).</summary>
    public static EnomQuery AddRoles(this EnomQuery query, EnomRoleContacts roles) => query.AddContact("Tech", roles.Tech).AddContact("Admin", roles.Admin).AddContact("AuxBilling", roles.AuxBilling);

    /// <summary>Appends each extended attribute as its own name/value parameter, in the dictionary's order.</summary>
    public static EnomQuery AddExtendedAttributes(this EnomQuery query, IReadOnlyDictionary<string, string> attributes)
    {
        // The dictionary's enumeration order becomes the wire order of the attributes.
        foreach (var attribute in attributes)
        {
            // Keys go out unprefixed, exactly as given. Add only appends, so a key equal to an
            // existing parameter name, such as SLD, sends a second parameter of that name.
            query.Add(attribute.Key, attribute.Value);
        }

        return query;
    }

    /// <summary>The base-one name of a collection element, e.g. HostName1 — the protocol numbering.</summary>
    public static string Numbered(string prefix, int index) => prefix + index.ToString(CultureInfo.InvariantCulture);
}
