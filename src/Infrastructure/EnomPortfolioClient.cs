using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>The portfolio subsystem of Enom:
/// • GetDomains — the &lt;domain-list&gt;&lt;domain&gt; sections (sld, tld, expiration-date), requested 100 at a
///   time from the given start.</summary>
internal sealed class EnomPortfolioClient : IEnomPortfolioApi
{
    private readonly EnomTransport _transport;

    public EnomPortfolioClient(EnomTransport transport) => _transport = transport;

    public async Task<EnomAnswer<EnomDomainPage>> GetDomainsAsync(EnomAccount account, int start, CancellationToken ct)
    {
        // The page size is fixed at 100, and Start is sent exactly as the caller passed it.
        var envelope = await _transport.SendAsync(
            account,
            EnomCommand.GetDomains,
            new EnomQuery().Add("Start", start).Add("Display", EnomLimits.ListPageSize),
            ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<EnomDomainPage>.Failed(failure);
        }

        var list = envelope.Body.Section("domain-list");
        // A missing domain-list reads as an empty page, which NextStart treats as the end of the
        // portfolio.
        var rows = list?.Sections("domain") ?? Array.Empty<EnomReader>();
        var domains = new List<EnomListedDomain>();
        foreach (var row in rows)
        {
            // Rows whose sld.tld does not parse are skipped. They still count in rows.Count, so a
            // page made only of such rows does not end the portfolio.
            if (EnomDomainName.TryParse(row.RequiredText("sld") + "." + row.RequiredText("tld"), out var domain))
            {
                domains.Add(new EnomListedDomain(domain, row.Date("expiration-date")));
            }
        }

        return EnomAnswer<EnomDomainPage>.Ok(new EnomDomainPage(domains, NextStart(envelope.Body, start, rows.Count)));
    }

    /// <summary>The start of the next page from NextRecords: an empty page or an absent or zero NextRecords ends the
    /// portfolio; a start that does not advance would spin the import forever, so it is a fault of this parse.</summary>
    private static int? NextStart(EnomReader body, int start, int read)
    {
        var next = body.Integer("NextRecords");
        // An empty page ends the portfolio whatever NextRecords says.
        if (read == 0 || next is null or 0)
        {
            return null;
        }

        // For example, start 1 with NextRecords 101 gives a next start of 101, while NextRecords 1
        // at start 1 throws.
        return next.Value > start ? next : throw new EnomApiException(EnomApiFault.Malformed, EnomCommand.GetDomains);
    }
}
