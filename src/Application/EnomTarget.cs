/*
 * Builds the account and domain that a registrar call acts on from the saved connection and the
 * requested domain, and reports which precondition failed when either is missing or unusable.
 * TryResolve checks the account first through TryAccount, then the domain name.
 */
using System.Diagnostics.CodeAnalysis;
using Hostpanel.Sdk.Plugins.Registrar;
using Renrelia.Hostpanel.Plugins.Enom.Application.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>What one call needs to know about the account it acts for and the domain it acts on.</summary>
internal sealed record EnomTarget(EnomAccount Account, EnomDomainName Name);

internal static class EnomTargets
{
    public static bool TryAccount(RegistrarConnection connection, [NotNullWhen(true)] out EnomAccount? account)
    {
        account = null;
        // Whitespace-only values count as missing, so an id of three spaces also returns false.
        if (string.IsNullOrWhiteSpace(connection.AccountName) || string.IsNullOrWhiteSpace(connection.ApiKey))
            return false;

        account = new EnomAccount(
            connection.AccountName.Trim(),
            connection.ApiKey.Trim(),
            connection.TestMode ? EnomEnvironment.Test : EnomEnvironment.Live);
        return true;
    }

    public static bool TryResolve(
        RegistrarConnection connection,
        RegistrarDomain domain,
        [NotNullWhen(true)] out EnomTarget? target,
        out EnomTargetFault fault)
    {
        target = null;
        fault = EnomTargetFault.None;

        // Because the account is checked first, an unconfigured connection reports NotConfigured
        // even when the domain name is also invalid.
        if (!TryAccount(connection, out var account)) { fault = EnomTargetFault.NotConfigured; return false; }
        if (!EnomDomainName.TryParse(domain.Name, out var name)) { fault = EnomTargetFault.InvalidName; return false; }

        target = new EnomTarget(account, name);
        return true;
    }
}
