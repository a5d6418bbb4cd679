/*
 * Fetches the account's per-TLD prices as one list of EnomTldPrice, taking no name and no paging
 * argument.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

internal interface IEnomPricingApi
{
    Task<EnomAnswer<IReadOnlyList<EnomTldPrice>>> GetPricesAsync(EnomAccount account, CancellationToken ct);
}
