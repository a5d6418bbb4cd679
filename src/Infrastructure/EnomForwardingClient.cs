/*
 * Reads and replaces a domain's email forwarding through the shared transport. GetForwardingAsync
 * sends a name-scoped GetForwarding request, hands any transport failure back untouched, and
 * otherwise maps each eforward section to a rule. SetRulesAsync numbers the rules into
 * Address/ForwardTo pairs and reports only success or the failure. The client holds no state
 * beyond the injected transport.
 */
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>The forwarding subsystem of Enom:
/// • GetForwarding — the EmailForwardingEnabled flag and the eforward sections (alias, forward-to); aliases are
///   lower-cased.
/// • SetForwarding — the numbered Address/ForwardTo pairs, one per rule.</summary>
internal sealed class EnomForwardingClient : IEnomForwardingApi
{
    private readonly EnomTransport _transport;

    public EnomForwardingClient(EnomTransport transport) => _transport = transport;

    public async Task<EnomAnswer<EnomForwarding>> GetForwardingAsync(EnomAccount account, EnomDomainName name, CancellationToken ct)
    {
        var envelope = await _transport.SendAsync(account, EnomCommand.GetForwarding, EnomQueries.For(name), ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<EnomForwarding>.Failed(failure);
        }

        // Rules keep the order of the eforward sections. ReadRule lower-cases each alias, while
        // destinations pass through as read.
        var rules = envelope.Body.Sections("eforward").Select(ReadRule).ToList();
        return EnomAnswer<EnomForwarding>.Ok(new EnomForwarding(envelope.Body.RequiredFlag("EmailForwardingEnabled"), rules));
    }

    public async Task<EnomAnswer> SetRulesAsync(EnomAccount account, EnomDomainName name, IReadOnlyList<EnomForwardingRule> rules, CancellationToken ct)
    {
        var query = EnomQueries.For(name);
        for (var i = 0; i < rules.Count; i++)
        {
            // The wire numbering starts at one, so the first rule goes out as Address1 and
            // ForwardTo1. With no rules, the query carries only SLD and TLD.
            var index = i + 1;
            query.Add(EnomQueries.Numbered("Address", index), rules[i].Alias).Add(EnomQueries.Numbered("ForwardTo", index), rules[i].Destination);
        }

        var envelope = await _transport.SendAsync(account, EnomCommand.Forwarding, query, ct);
        return envelope.Failure is { } failure ? EnomAnswer.Failed(failure) : EnomAnswer.Ok();
    }

    private static EnomForwardingRule ReadRule(EnomReader rule) => new(rule.RequiredText("alias").ToLowerInvariant(), rule.RequiredText("forward-to"));
}
