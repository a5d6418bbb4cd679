/*
 * Sends service commands for one domain name through the shared transport and reduces each reply
 * to success or the failure it carries. Every method builds its query from the name with
 * EnomQueries.For, adds the service's wire name, sends one command and never reads the reply body.
 */
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Infrastructure.Configuration;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

internal sealed class EnomServiceClient : IEnomServiceApi
{
    private readonly EnomTransport _transport;

    public EnomServiceClient(EnomTransport transport)
    {
        _transport = transport;
    }

    /// <summary>
    /// Buys WHOIS privacy for one year, renewing it together with the name.
    /// </summary>
    public async Task<EnomAnswer> PurchasePrivacyAsync(EnomAccount account, EnomDomainName name, CancellationToken ct)
    {
        // Besides the service, the query asks for EnomParameters.ServiceYears years and sets
        // RenewName, which ties the privacy purchase to the name's renewal.
        var query = EnomQueries.For(name)
            .Add("Service", EnomWireNames.Service(EnomService.WhoisPrivacy))
            .Add("NumYears", EnomParameters.ServiceYears)
            .AddFlag("RenewName", true);
        // A reply whose envelope holds no failure counts as success, whatever its body contains.
        return (await _transport.SendAsync(account, EnomCommand.PurchaseServices, query, ct)).Failure is { } failure
            ? EnomAnswer.Failed(failure)
            : EnomAnswer.Ok();
    }

    public async Task<EnomAnswer> EnableAsync(EnomAccount account, EnomDomainName name, EnomService service, CancellationToken ct)
    {
        var query = EnomQueries.For(name).Add("Service", EnomWireNames.Service(service));
        return (await _transport.SendAsync(account, EnomCommand.EnableServices, query, ct)).Failure is { } failure
            ? EnomAnswer.Failed(failure)
            : EnomAnswer.Ok();
    }

    /// <summary>
    /// Sends the same query as EnableAsync; only the command differs.
    /// </summary>
    public async Task<EnomAnswer> DisableAsync(EnomAccount account, EnomDomainName name, EnomService service, CancellationToken ct)
    {
        var query = EnomQueries.For(name).Add("Service", EnomWireNames.Service(service));
        return (await _transport.SendAsync(account, EnomCommand.DisableServices, query, ct)).Failure is { } failure
            ? EnomAnswer.Failed(failure)
            : EnomAnswer.Ok();
    }
}
