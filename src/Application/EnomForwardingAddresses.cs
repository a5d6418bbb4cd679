/*
 * Checks email-forwarding addresses: TryAlias reduces a source address on the given domain to a
 * lowercase local part, and IsDestination accepts an address with exactly one inner at sign and no
 * whitespace.
 */
using System.Diagnostics.CodeAnalysis;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

internal static class EnomForwardingAddresses
{
    private const char AtSign = '@';

    public static bool TryAlias(string source, EnomDomainName domain, [NotNullWhen(true)] out string? alias)
    {
        alias = null;
        var trimmed = source.Trim();
        var cut = trimmed.IndexOf(AtSign);
        var local = cut < 0 ? trimmed : trimmed[..cut];
        if (cut >= 0 && !string.Equals(trimmed[(cut + 1)..], domain.Full, StringComparison.OrdinalIgnoreCase))
            return false;
        if (local.Length is > EnomLimits.MaxForwardingAliasLength or 0 || local.Any(c => char.IsWhiteSpace(c) || c == AtSign))
            return false;
        alias = local.ToLowerInvariant();
        return true;
    }

    public static bool IsDestination(string destination)
    {
        var value = destination.Trim();
        var at = value.IndexOf(AtSign);
        return at > 0 && at < value.Length - 1
            && value.IndexOf(AtSign, at + 1) < 0
            && !value.Any(char.IsWhiteSpace);
    }
}
