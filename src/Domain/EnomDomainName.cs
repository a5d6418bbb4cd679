using System.Diagnostics.CodeAnalysis;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>A registrable domain name split for the registrar API, whose commands take the second-level
/// label and the TLD separately — <c>example.tax</c> is sent as <c>SLD=example</c>, <c>TLD=tax</c>.</summary>
internal sealed record EnomDomainName
{
    private const string PunycodePrefix = "xn--";
    private const char LabelSeparator = '.';
    private const char Hyphen = '-';
    private const int MaxLabelLength = 63;
    private const int MaxNameLength = 253;
    private const int MinLabels = 2;

    private EnomDomainName(string sld, string tld)
    {
        Sld = sld;
        Tld = tld;
    }

    /// <summary>The second-level label.</summary>
    public string Sld { get; }

    /// <summary>The top-level domain, which may itself contain dots (<c>com.au</c>).</summary>
    public string Tld { get; }

    /// <summary>The name as a domain would be typed.</summary>
    public string Full => $"{Sld}{LabelSeparator}{Tld}";

    /// <summary>Splits a registrable domain name into its SLD and TLD, normalising case and the optional
    /// trailing dot.</summary>
    /// <param name="text">The domain name as given.</param>
    /// <param name="name">The split name when <paramref name="text"/> is a valid registrable domain.</param>
    /// <returns><see langword="true"/> when the name has at least two valid labels.</returns>
    public static bool TryParse(string? text, [NotNullWhen(true)] out EnomDomainName? name)
    {
        name = null;
        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }

        // Whitespace is trimmed before trailing dots, and case is lowered first so the label check
        // needs only lowercase ranges. The 253 limit applies to this normalised form.
        var normalised = text.Trim().TrimEnd(LabelSeparator).ToLowerInvariant();
        if (normalised.Length > MaxNameLength)
        {
            return false;
        }

        // Empty labels from a leading dot or ".." fail the label check.
        var labels = normalised.Split(LabelSeparator);
        if (labels.Length < MinLabels || !labels.All(IsValidLabel))
        {
            return false;
        }

        // The first label is the SLD and all the rest form the TLD: "Shop.Com.AU." gives Sld
        // "shop" and Tld "com.au".
        name = new EnomDomainName(labels[0], string.Join(LabelSeparator, labels.Skip(1)));
        return true;
    }

    /// <summary>
    /// Labels starting with "xn--" and any non-ASCII character are rejected.
    /// </summary>
    private static bool IsValidLabel(string label) =>
        label.Length is > 0 and <= MaxLabelLength
        && label[0] != Hyphen
        && label[^1] != Hyphen
        && !label.StartsWith(PunycodePrefix, StringComparison.Ordinal)
        && label.All(c => c is (>= 'a' and <= 'z') or (>= '0' and <= '9') or Hyphen);
}
