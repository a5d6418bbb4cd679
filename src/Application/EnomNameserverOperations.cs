/*
 * Sets a domain's nameservers at eNom with one read and at most one write. The connection and
 * domain first resolve to an account target, and each requested name is parsed to its full form.
 * The list size is then checked, and eNom's current list is fetched and compared before anything
 * is written. The read and the write use the same injected nameserver API, and their faults fall
 * back to ValidationFailed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>
/// Wanted nameservers are validated (one to 12 well-formed names), compared
/// to eNom's current answer first (an equal set is already done), and refused
/// when malformed so nothing is sent.
/// </summary>
internal sealed class EnomNameserverOperations
{
    private readonly IEnomNameserverApi _nameservers;

    public EnomNameserverOperations(IEnomNameserverApi nameservers)
    {
        _nameservers = nameservers;
    }

    public async Task<OperationResult<RegistrarRefusalReason>> SetNameserversAsync(
        RegistrarNameserversContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain,
                out var target, out var fault))
        {
            return EnomResults.Fault(fault);
        }

        var wanted = new List<string>();
        foreach (var raw in context.Nameservers)
        {
            // The first name that fails to parse refuses the whole request, so a partly valid list
            // is never sent.
            if (!EnomDomainName.TryParse(raw, out var name))
            {
                return OperationResult<RegistrarRefusalReason>.Refused(
                    RegistrarRefusalReason.InvalidNameserver);
            }

            wanted.Add(name.Full);
        }

        // An empty list is refused here, as is one above EnomLimits.MaxNameservers; only names
        // that parsed are counted.
        if (wanted.Count is 0 or > EnomLimits.MaxNameservers)
        {
            return OperationResult<RegistrarRefusalReason>.Refused(
                RegistrarRefusalReason.InvalidNameserver);
        }

        if (!(await _nameservers.GetNameserversAsync(
            target.Account, target.Name, ct)).Succeeded(
                out var current, out var readFault))
        {
            return EnomResults.Failure(readFault, RegistrarRefusalReason.ValidationFailed);
        }

        // The match depends on order but not on case: ["ns1.a.com","ns2.a.com"] equals
        // ["NS1.A.COM","ns2.a.com"], but the reversed pair differs and is written again.
        if (current.Servers.SequenceEqual(wanted, StringComparer.OrdinalIgnoreCase))
        {
            return OperationResult<RegistrarRefusalReason>.AlreadyDone();
        }

        return (await _nameservers.SetNameserversAsync(
            target.Account, target.Name, wanted, ct)).Succeeded(out var writeFault)
            ? OperationResult<RegistrarRefusalReason>.Done()
            : EnomResults.Failure(writeFault, RegistrarRefusalReason.ValidationFailed);
    }
}
