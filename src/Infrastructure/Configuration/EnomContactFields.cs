/*
 * Holds the field names of a single contact. Each name is sent after a role prefix from
 * EnomParameters, so the registrant's first name goes out as Registrant plus FirstName, that is
 * RegistrantFirstName, and the tech contact's city as TechCity.
 */
namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure.Configuration;

/// <summary>The contact field names, sent after a contact role's prefix.</summary>
internal static class EnomContactFields
{
    public const string FirstName = "FirstName";
    public const string LastName = "LastName";
    public const string OrganizationName = "OrganizationName";
    public const string Address1 = "Address1";
    public const string Address2 = "Address2";
    public const string City = "City";
    public const string StateProvince = "StateProvince";
    public const string PostalCode = "PostalCode";
    public const string Country = "Country";
    public const string EmailAddress = "EmailAddress";
    public const string Phone = "Phone";
}
