/*
 * Reads and writes a domain's host records under the given account. Records move as a list of
 * EnomHostRecord in both directions, not one record per call.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

internal interface IEnomHostApi
{
    Task<EnomAnswer<IReadOnlyList<EnomHostRecord>>> GetHostsAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    Task<EnomAnswer> SetHostsAsync(EnomAccount account, EnomDomainName name, IReadOnlyList<EnomHostRecord> records, CancellationToken ct);
}
