/*
 * Reads and replaces a domain's name servers through the shared transport. GetNameserversAsync
 * sends GetDns, hands failures back untouched, and otherwise lower-cases each dns section value
 * and derives the managed flag. SetNameserversAsync sends ModifyNS with the servers numbered NS1
 * onward in list order.
 */
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>The name-server subsystem of Enom:
/// • GetNameservers — GetDns; the dns sections, lower-cased, and the managed flag from UseDNS=default.
/// • SetNameservers — ModifyNS with the numbered NS1…NSn entries.</summary>
internal sealed class EnomNameserverClient : IEnomNameserverApi
{
    private readonly EnomTransport _transport;

    public EnomNameserverClient(EnomTransport transport) => _transport = transport;

    public async Task<EnomAnswer<EnomNameservers>> GetNameserversAsync(EnomAccount account, EnomDomainName name, CancellationToken ct)
    {
        var envelope = await _transport.SendAsync(account, EnomCommand.GetDns, EnomQueries.For(name), ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<EnomNameservers>.Failed(failure);
        }

        // OfType<string> drops any section whose Value() is null, so the list can be shorter than
        // the number of dns sections.
        var servers = envelope.Body.Sections("dns").Select(section => section.Value()).OfType<string>().Select(server => server.ToLowerInvariant()).ToList();
        // The comparison ignores case, so Default and DEFAULT also count as managed. Any other
        // UseDNS value, or none at all, gives false.
        return EnomAnswer<EnomNameservers>.Ok(new EnomNameservers(string.Equals(envelope.Body.Text("UseDNS"), "default", StringComparison.OrdinalIgnoreCase), servers));
    }

    public async Task<EnomAnswer> SetNameserversAsync(EnomAccount account, EnomDomainName name, IReadOnlyList<string> servers, CancellationToken ct)
    {
        var query = EnomQueries.For(name);
        for (var i = 0; i < servers.Count; i++)
        {
            query.Add(EnomQueries.Numbered("NS", i + 1), servers[i]);
        }

        var envelope = await _transport.SendAsync(account, EnomCommand.ModifyNs, query, ct);
        return envelope.Failure is { } failure ? EnomAnswer.Failed(failure) : EnomAnswer.Ok();
    }
}
