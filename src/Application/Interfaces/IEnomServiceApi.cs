using System.Threading;
using System.Threading.Tasks;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

/// <summary>Sells and toggles the upgrades a reseller layers over a name: whois privacy
/// and email forwarding.</summary>
internal interface IEnomServiceApi
{
    /// <summary>
    /// Buys whois privacy only. Switching an upgrade on or off goes through EnableAsync and
    /// DisableAsync.
    /// </summary>
    Task<EnomAnswer> PurchasePrivacyAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    /// <summary>
    /// service chooses the upgrade. Enabling and disabling are separate calls rather than one call
    /// with a flag.
    /// </summary>
    Task<EnomAnswer> EnableAsync(EnomAccount account, EnomDomainName name, EnomService service, CancellationToken ct);

    Task<EnomAnswer> DisableAsync(EnomAccount account, EnomDomainName name, EnomService service, CancellationToken ct);
}
