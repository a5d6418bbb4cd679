namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>One contact block as Enom holds it. Organization and Address2 are null when absent.</summary>
internal sealed record EnomContactDetails(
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
    string Country)
{
    /// <summary>Whether both blocks would go out as the same fields: ordinal, with an absent value and an empty
    /// one the same, since Enom omits empty optionals.</summary>
    public bool SameAs(EnomContactDetails other) =>
        Fields().SequenceEqual(other.Fields(), StringComparer.Ordinal);

    private IEnumerable<string> Fields() =>
        new[] { FirstName, LastName, Organization, Email, Phone, Address1, Address2, City, State, PostalCode, Country }
            .Select(field => field ?? string.Empty);
}
