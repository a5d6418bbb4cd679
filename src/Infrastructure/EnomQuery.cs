using System.Globalization;
using System.Net.Http;
using System.Text;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>The ordered name/value body of one outbound request — the flag, count and optional-value conventions of
/// the shared transport, built here once so no client re-implements it. It serialises as an
/// application/x-www-form-urlencoded body.</summary>
internal sealed class EnomQuery
{
    /// <summary>
    /// Flags go out as "1" and "0", never as true or false.
    /// </summary>
    private const string On = "1";
    private const string Off = "0";
    private const string FormMediaType = "application/x-www-form-urlencoded";
    /// <summary>
    /// A list rather than a dictionary keeps wire order, and a repeated name is sent twice instead
    /// of being overwritten.
    /// </summary>
    private readonly List<KeyValuePair<string, string>> _pairs = new();

    /// <summary>Appends one parameter, in wire order.</summary>
    public EnomQuery Add(string name, string value)
    {
        // Values are stored raw and escaped only in ToFormContent. A null value is accepted here,
        // but Uri.EscapeDataString throws on it when the body is built.
        _pairs.Add(new KeyValuePair<string, string>(name, value));
        return this;
    }

    /// <summary>Appends one count parameter in its invariant decimal form.</summary>
    public EnomQuery Add(string name, int value) => Add(name, value.ToString(CultureInfo.InvariantCulture));

    /// <summary>Appends one Yes/No parameter in the wire's 1/0 convention.</summary>
    public EnomQuery AddFlag(string name, bool value) => Add(name, value ? On : Off);

    /// <summary>Appends one parameter only for an actual value; empty optionals are omitted, never sent.</summary>
    public EnomQuery AddIfPresent(string name, string? value) =>
        string.IsNullOrWhiteSpace(value) ? this : Add(name, value);

    /// <summary>Appends another query's parameters in its order.</summary>
    public EnomQuery AddAll(EnomQuery other)
    {
        // This copies the other query's pairs as they are now; anything later added to the other
        // query does not reach this one.
        _pairs.AddRange(other._pairs);
        return this;
    }

    /// <summary>The body as form content, each name and value percent-escaped and joined by '&amp;' in wire order,
    /// UTF-8 encoded.</summary>
    public StringContent ToFormContent() =>
        new(string.Join('&', _pairs.Select(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value))), Encoding.UTF8, FormMediaType);

    /// <summary>
    /// A fixed name is returned, so logging a query never prints its parameter names or values.
    /// </summary>
    public override string ToString() => "EnomQuery";
}
