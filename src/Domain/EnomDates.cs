using System.Globalization;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>Parses a registrar API date (<c>M/d/yyyy h:mm:ss tt</c> form) into an absolute instant.</summary>
internal static class EnomDates
{
    /// <summary>Exact layouts the reference format string accepts; midnight times render without a
    /// time-of-day component.</summary>
    private static readonly string[] Formats =
    [
        "M/d/yyyy h:mm:ss tt",
        "M/d/yyyy h:mm tt",
        "M/d/yyyy",
        "yyyy-MM-dd HH:mm:ss.fff",
        "yyyy-MM-dd HH:mm:ss",
        "yyyy-MM-ddTHH:mm:ss",
        "yyyy-MM-ddTHH:mm:ss.fff",
        "MMM dd, yyyy",
    ];

    /// <summary>Parses <paramref name="text"/> into UTC, treating it as UTC when no zone is stated.</summary>
    /// <param name="text">The API date text.</param>
    /// <param name="value">The parsed instant when the text is a valid date.</param>
    /// <returns><see langword="true"/> when the text is a valid date.</returns>
    public static bool TryParse(string? text, out DateTimeOffset value) =>
        DateTimeOffset.TryParseExact(
            text?.Trim(),
            Formats,
            CultureInfo.InvariantCulture,
            DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
            out value);
}
