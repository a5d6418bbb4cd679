/*
 * Declares the per-name registry operations: availability, details, registration state, purchase,
 * renewal, TLD extended attributes, registrar lock, auto-renew, and the account balance. Each call
 * runs under the given EnomAccount, takes a CancellationToken and resolves to an EnomAnswer.
 * Queries carry a typed payload, while the two setters return the untyped EnomAnswer, which
 * reports only the outcome of the change.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

internal interface IEnomDomainApi
{
    Task<EnomAnswer<EnomAvailability>> CheckAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    Task<EnomAnswer<EnomDomainInfo>> GetInfoAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    Task<EnomAnswer<EnomRegistrationState>> GetRegistrationAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    Task<EnomAnswer<EnomOrder>> PurchaseAsync(EnomAccount account, EnomPurchase purchase, CancellationToken ct);

    /// <summary>
    /// years is passed through as given; the interface sets no range on it.
    /// </summary>
    Task<EnomAnswer<EnomExtension>> ExtendAsync(EnomAccount account, EnomDomainName name, int years, CancellationToken ct);

    Task<EnomAnswer<IReadOnlyList<EnomExtendedAttribute>>> GetExtendedAttributesAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    Task<EnomAnswer<EnomFlag>> GetRegistrarLockAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    Task<EnomAnswer> SetRegistrarLockAsync(EnomAccount account, EnomDomainName name, bool locked, CancellationToken ct);

    Task<EnomAnswer<EnomFlag>> GetAutoRenewAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    Task<EnomAnswer> SetAutoRenewAsync(EnomAccount account, EnomDomainName name, bool enabled, CancellationToken ct);

    /// <summary>
    /// This is the only call here that takes no domain name, because the balance belongs to the
    /// account.
    /// </summary>
    Task<EnomAnswer<EnomBalance>> GetBalanceAsync(EnomAccount account, CancellationToken ct);
}
