/*
 * Reads a domain's delegation as an EnomNameservers value and sets it from a plain list of server
 * strings, each call resolving to an EnomAnswer.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

internal interface IEnomNameserverApi
{
    Task<EnomAnswer<EnomNameservers>> GetNameserversAsync(EnomAccount account, EnomDomainName name, CancellationToken ct);

    Task<EnomAnswer> SetNameserversAsync(EnomAccount account, EnomDomainName name, IReadOnlyList<string> servers, CancellationToken ct);
}
