using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>The pricing subsystem of Enom (Pe_GetDomainPricing): one answer for all TLDs — each product carries the
/// reseller's register, transfer and renew prices, and an operation disabled at Enom reports no price at all.</summary>
internal sealed class EnomPricingClient : IEnomPricingApi
{
    private readonly EnomTransport _transport;

    public EnomPricingClient(EnomTransport transport) => _transport = transport;

    public async Task<EnomAnswer<IReadOnlyList<EnomTldPrice>>> GetPricesAsync(EnomAccount account, CancellationToken ct)
    {
        var envelope = await _transport.SendAsync(account, EnomCommand.PeGetDomainPricing, new EnomQuery(), ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<IReadOnlyList<EnomTldPrice>>.Failed(failure);
        }

        // Unlike the portfolio's domain-list, this section is read as required rather than
        // defaulted to empty.
        var list = envelope.Body.RequiredSection("pricestructure");
        var prices = new List<EnomTldPrice>();
        foreach (var product in list.Sections("product"))
        {
            prices.Add(new EnomTldPrice(
                product.RequiredText("tld").TrimStart('.').ToLowerInvariant(),
                Sold(product, "resellerpricereg", "registerenabled"),
                Sold(product, "resellerpricetran", "transferenabled"),
                Sold(product, "resellerpricerenew", "renewenabled")));
        }

        return EnomAnswer<IReadOnlyList<EnomTldPrice>>.Ok(prices);
    }

    /// <summary>The reseller price of one operation, or null when the operation is not enabled.</summary>
    private static decimal? Sold(EnomReader product, string price, string enabled) => product.Flag(enabled) == true ? product.Amount(price) : null;
}
