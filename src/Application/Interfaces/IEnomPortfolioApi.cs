/*
 * Fetches the account's domains one EnomDomainPage at a time, with start choosing where that page
 * begins.
 */
using System.Threading;
using System.Threading.Tasks;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

internal interface IEnomPortfolioApi
{
    Task<EnomAnswer<EnomDomainPage>> GetDomainsAsync(EnomAccount account, int start, CancellationToken ct);
}
