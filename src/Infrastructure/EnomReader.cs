using System.Globalization;
using System.Xml.Linq;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>
/// Cursor over one part of an eNom command reply. Some elements are unique and some repeat.
/// A reader never throws for a missing element: <c>Text</c> answers <c>null</c>, the required
/// variants throw <see cref="EnomApiException"/>.
/// </summary>
internal sealed class EnomReader
{
    /// <summary>
    /// Flags are compared case-insensitively against these words, so "TRUE" and "Yes" both read as
    /// true.
    /// </summary>
    private static readonly string[] YesWords = ["true", "1", "yes"];

    private static readonly string[] NoWords = ["false", "0", "no"];

    private readonly XElement _scope;
    private readonly EnomCommand _command;

    public EnomReader(XElement scope, EnomCommand command)
    {
        _scope = scope;
        _command = command;
    }

    public EnomReader? Section(params string[] path)
    {
        var node = _scope;
        foreach (var name in path)
        {
            // Only the first match at each step is followed, so a later sibling with the same name
            // is never searched. An empty path returns a reader over the same element.
            var child = node.Elements().FirstOrDefault(element => Is(element, name));
            if (child is null)
            {
                return null;
            }

            node = child;
        }

        return new EnomReader(node, _command);
    }

    public EnomReader RequiredSection(params string[] path)
    {
        var section = Section(path);
        return section ?? throw new EnomApiException(EnomApiFault.Malformed, _command);
    }

    /// <summary>Each direct child with the given name, as its own reader. Used for reply elements that repeat.</summary>
    public IReadOnlyList<EnomReader> Sections(string name) =>
        _scope.Elements().Where(child => Is(child, name)).Select(child => new EnomReader(child, _command)).ToList();

    /// <summary>Text of a direct child, or <c>null</c> when absent or empty.</summary>
    public string? Text(string name)
    {
        // Only the first matching child is read, and text that is only whitespace counts as
        // absent.
        var text = _scope.Elements().FirstOrDefault(child => Is(child, name))?.Value.Trim();
        return string.IsNullOrEmpty(text) ? null : text;
    }

    public string RequiredText(string name) =>
        Text(name) ?? throw new EnomApiException(EnomApiFault.Malformed, _command);

    /// <summary>This element's own text content.</summary>
    public string? Value()
    {
        // XElement.Value joins the text of every descendant, not only the element's own direct
        // text.
        var text = _scope.Value.Trim();
        return string.IsNullOrEmpty(text) ? null : text;
    }

    /// <summary>
    /// eNom flags are strings, and they are not uniform: "true", "1" and "yes" read as true,
    /// "false", "0" and "no" as false, in any case. Anything else is an unknown value.
    /// </summary>
    public bool? Flag(string name)
    {
        var text = Text(name);
        if (text is null)
        {
            return null;
        }

        if (YesWords.Contains(text, StringComparer.OrdinalIgnoreCase))
        {
            return true;
        }

        if (NoWords.Contains(text, StringComparer.OrdinalIgnoreCase))
        {
            return false;
        }

        // A flag that is present but not recognised throws UnknownValue. An absent flag is null,
        // which RequiredFlag turns into Malformed.
        throw new EnomApiException(EnomApiFault.UnknownValue, _command);
    }

    public bool RequiredFlag(string name) =>
        Flag(name) ?? throw new EnomApiException(EnomApiFault.Malformed, _command);

    /// <summary>A whole number exactly as eNom wrote it, digits only.</summary>
    public long? Number(string name)
    {
        var text = Text(name);
        if (text is null)
        {
            return null;
        }

        // NumberStyles.None admits digits only. "-5", "+5", " 5", "1,000" and anything past
        // long.MaxValue all throw UnknownValue, so a number read here is never negative.
        return long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var value)
            ? value
            : throw new EnomApiException(EnomApiFault.UnknownValue, _command);
    }

    public long RequiredNumber(string name) =>
        Number(name) ?? throw new EnomApiException(EnomApiFault.Malformed, _command);

    /// <summary>
    /// Large values are clamped rather than overflowing, so 3000000000 reads as 2147483647. No
    /// lower bound is needed because Number never yields a negative.
    /// </summary>
    public int? Integer(string name) => Number(name) is { } value ? (int)Math.Min(value, int.MaxValue) : null;

    /// <summary>A decimal exactly as eNom wrote it. Money is never a float.</summary>
    public decimal? Amount(string name)
    {
        var text = Text(name);
        if (text is null)
        {
            return null;
        }

        // Only a decimal point is allowed. "12.50" reads as 12.50, while "-1.00", "1,200.00" and
        // "1e3" throw UnknownValue.
        return decimal.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var value)
            ? value
            : throw new EnomApiException(EnomApiFault.UnknownValue, _command);
    }

    public DateTimeOffset? Date(string name)
    {
        var text = Text(name);
        if (text is null)
        {
            return null;
        }

        return EnomDates.TryParse(text, out var value)
            ? value
            : throw new EnomApiException(EnomApiFault.UnknownValue, _command);
    }

    public DateTimeOffset RequiredDate(string name) =>
        Date(name) ?? throw new EnomApiException(EnomApiFault.Malformed, _command);

    /// <summary>Every text in the subtree, at any depth.</summary>
    public IReadOnlyList<string> AllTexts(string name) =>
        _scope.Descendants().Where(element => Is(element, name)).Select(element => element.Value.Trim()).ToList();

    /// <summary>
    /// Names match on local name only, ignoring namespace and case, so "ErrCount" and "errcount"
    /// are the same element.
    /// </summary>
    private static bool Is(XElement element, string name) =>
        string.Equals(element.Name.LocalName, name, StringComparison.OrdinalIgnoreCase);
}
