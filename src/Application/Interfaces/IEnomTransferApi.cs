/*
 * Handles transfer orders under the given account. CreateAsync places an order and GetOrdersAsync
 * lists the orders for a name. CancelAsync works from a long order id rather than the name, and
 * SendAuthorizationAsync takes only the name.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

internal interface IEnomTransferApi
{
    Task<EnomAnswer> CreateAsync(EnomAccount account, EnomTransferPurchase transfer, CancellationToken ct);

    Task<EnomAnswer<IReadOnlyList<EnomTransferOrder>>> GetOrdersAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    Task<EnomAnswer> CancelAsync(EnomAccount account, long orderId, CancellationToken ct);

    Task<EnomAnswer> SendAuthorizationAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);
}
