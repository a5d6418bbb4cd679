/*
 * Fetches the account's TLD prices in one call and turns each available TLD into a pricing entry.
 * Each entry carries the fixed USD label and at most one one-year price per operation. Unavailable
 * TLDs are dropped, and a missing register, transfer or renew price becomes an empty map rather
 * than a zero.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Application.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>
/// eNom prices all come in USD and are rendered into the currency-keyed
/// model with one-year entries.
/// </summary>
internal sealed class EnomPricingOperations
{
    private const string Currency = "USD";
    private const int Period = 1;

    private readonly IEnomPricingApi _pricing;

    public EnomPricingOperations(IEnomPricingApi pricing)
    {
        _pricing = pricing;
    }

    public async Task<ValueResult<IReadOnlyList<RegistrarTldPricing>,
            RegistrarRefusalReason>> GetTldPricingAsync(
        RegistrarPricingContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryAccount(context.Connection, out var account))
        {
            return EnomResults.Fault<IReadOnlyList<RegistrarTldPricing>>(
                EnomTargetFault.NotConfigured);
        }

        // A failed price read goes through EnomResults.Failure, with ValidationFailed as the
        // fallback reason.
        if (!(await _pricing.GetPricesAsync(account, ct)).Succeeded(
            out var prices, out var fault))
        {
            return EnomResults.Failure<IReadOnlyList<RegistrarTldPricing>>(
                fault, RegistrarRefusalReason.ValidationFailed);
        }

        return ValueResult<IReadOnlyList<RegistrarTldPricing>, RegistrarRefusalReason>.Done(
            prices.Where(price => price.Available)
            .Select(price => new RegistrarTldPricing(
                price.Tld,
                Currency,
                ForPeriod(price.Register),
                ForPeriod(price.Transfer),
                ForPeriod(price.Renew)))
            .ToList<RegistrarTldPricing>());
    }

    /// <summary>
    /// A present price becomes a one-entry map keyed by Period, so a renew price of 12.5 gives {1:
    /// 12.5}. Null gives an empty dictionary, which shows no price for that operation.
    /// </summary>
    private static IReadOnlyDictionary<int, decimal> ForPeriod(decimal? price) =>
        price is { } amount ? new Dictionary<int, decimal> { [Period] = amount } : new Dictionary<int, decimal>();
}
