namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>Resolves caller-supplied extended-attribute values against what the registrar requires for a
/// TLD.</summary>
internal static class EnomExtendedAttributeRules
{
    /// <summary>Keys the caller's values by the registrar's listed attribute name, comparing case-
    /// insensitively because registries differ in case. Fails when the caller names an attribute the TLD
    /// does not take, a value outside that attribute's options, or leaves a required attribute
    /// unsupplied.</summary>
    /// <param name="known">The registrar's attribute rules for the TLD.</param>
    /// <param name="given">The caller's values, keyed by attribute name in any case.</param>
    /// <param name="resolved">The values keyed by the registrar's listed name, in no particular order.</param>
    /// <returns><see langword="true"/> when every value is legitimate and no required attribute is
    /// missing.</returns>
    public static bool TryResolve(
        IReadOnlyList<EnomExtendedAttribute> known,
        IReadOnlyDictionary<string, string> given,
        out IReadOnlyDictionary<string, string> resolved)
    {
        var byListedName = new Dictionary<string, string>(StringComparer.Ordinal);
        // Assigned before the loop, so on failure resolved holds the values matched so far.
        resolved = byListedName;
        foreach (var pair in given)
        {
            var attribute = known.FirstOrDefault(candidate =>
                string.Equals(candidate.Name, pair.Key, StringComparison.OrdinalIgnoreCase));
            // TryAdd fails when two given keys differ only in case, such as "Lang" and "lang",
            // because both map to one listed name.
            if (attribute is null
                || string.IsNullOrWhiteSpace(pair.Value)
                || !AllowsValue(attribute, pair.Value)
                || !byListedName.TryAdd(attribute.Name, pair.Value))
            {
                return false;
            }
        }

        // Required attributes are checked only after every given value passes. With none required,
        // an empty input succeeds.
        return known
            .Where(attribute => attribute.Required)
            .All(attribute => byListedName.ContainsKey(attribute.Name));
    }

    /// <summary>
    /// An empty option list accepts any non-blank text. Matching ignores case, so the caller's
    /// spelling is what gets stored.
    /// </summary>
    private static bool AllowsValue(EnomExtendedAttribute attribute, string value) =>
        attribute.Options.Count == 0
        || attribute.Options.Any(option =>
            string.Equals(option, value, StringComparison.OrdinalIgnoreCase));
}
