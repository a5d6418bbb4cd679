/*
 * Reads and writes a domain's email forwarding under the given account. SetRulesAsync takes all
 * the rules as one list rather than one call per rule.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

internal interface IEnomForwardingApi
{
    Task<EnomAnswer<EnomForwarding>> GetForwardingAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    Task<EnomAnswer> SetRulesAsync(EnomAccount account, EnomDomainName name, IReadOnlyList<EnomForwardingRule> rules, CancellationToken ct);
}
