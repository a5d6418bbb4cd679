/*
 * Implements the platform's registrar plugin contracts for Enom by forwarding each call to one of
 * nine operation objects, built once in the constructor over a single shared EnomTransport. The
 * public constructor uses the system clock, and the internal one takes a TimeProvider that only
 * the transport receives. Every registrar method is a one-line forward except GetEppCodeAsync,
 * which answers NotSupported without contacting Enom, and GetStatusAsync, which builds a
 * connection from module settings and runs the same connection test that TestConnectionAsync
 * exposes.
 */
using Hostpanel.Sdk.Base;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Lifecycle;
using Hostpanel.Sdk.Plugins.Provisioning;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Application.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>
/// The Enom registrar plugin: it hands each platform registrar operation to the matching Enom operations.
/// </summary>
public sealed class EnomRegistrar : RegistrarProviderBase,
    IRegistrarOperationsPlugin,
    IRegistrarPlugin,
    IRegistrarEmailForwardingPlugin,
    IRegistrarDomainListPlugin,
    IPluginStatus
{
    /// <summary>Stable platform identity persisted on registrar module settings and orders.</summary>
    public const string PluginId = "enom";

    /// <summary>
    /// Each operation object is assigned once in the constructor, and several of them share the
    /// same client instances.
    /// </summary>
    private readonly EnomDomainOperations _domains;
    private readonly EnomTransferOperations _transfers;
    private readonly EnomNameserverOperations _nameservers;
    private readonly EnomHostOperations _hosts;
    private readonly EnomContactOperations _contacts;
    private readonly EnomPrivacyOperations _privacy;
    private readonly EnomForwardingOperations _forwarding;
    private readonly EnomPricingOperations _pricing;
    private readonly EnomPortfolioOperations _portfolio;

    public EnomRegistrar(IPanelTransport transport, IConfiguration configuration, ILogger<EnomRegistrar> logger)
        : this(transport, configuration, logger, TimeProvider.System) { }

    /// <summary>Reads no configuration until the platform names an account, so building one is side free
    /// for connections that never use Enom.</summary>
    internal EnomRegistrar(IPanelTransport transport, IConfiguration configuration,
        ILogger<EnomRegistrar> logger, TimeProvider time)
        : base(PluginId, configuration, logger)
    {
        // One transport wraps the panel transport and is shared by every client below, so all Enom
        // requests go through the same logger and clock.
        var xmlTransport = new EnomTransport(transport, logger, time);
        // The domain, nameserver, contact and service clients each serve more than one operations
        // object, which is why they are built once here and passed in.
        var domainClient = new EnomDomainClient(xmlTransport);
        var nameserverClient = new EnomNameserverClient(xmlTransport);
        var contactClient = new EnomContactClient(xmlTransport);
        var serviceClient = new EnomServiceClient(xmlTransport);

        // _privacy must be assigned before _domains, which takes it as a dependency; reordering
        // these lines would hand _domains a null field.
        _privacy = new EnomPrivacyOperations(contactClient, serviceClient);
        _domains = new EnomDomainOperations(domainClient, _privacy);
        // The transfer, host, forwarding, pricing and portfolio clients each have a single user
        // and are built inline.
        _transfers = new EnomTransferOperations(domainClient, new EnomTransferClient(xmlTransport));
        _nameservers = new EnomNameserverOperations(nameserverClient);
        _hosts = new EnomHostOperations(nameserverClient, new EnomHostClient(xmlTransport));
        _contacts = new EnomContactOperations(contactClient);
        // Forwarding needs three clients: the shared nameserver and service clients plus its own
        // forwarding client.
        _forwarding = new EnomForwardingOperations(nameserverClient, new EnomForwardingClient(xmlTransport),
            serviceClient);
        _pricing = new EnomPricingOperations(new EnomPricingClient(xmlTransport));
        _portfolio = new EnomPortfolioOperations(new EnomPortfolioClient(xmlTransport));
    }

    /// <summary>
    /// Availability, registration, renewal, auto-renew and lock settings go to _domains, while
    /// transfers and their follow-up checks go to _transfers.
    /// </summary>
    public Task<ValueResult<RegistrarAvailability, RegistrarRefusalReason>> CheckAvailabilityAsync(
        RegistrarAvailabilityContext context, CancellationToken ct) => _domains.CheckAvailabilityAsync(context, ct);

    public Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> RegisterAsync(
        RegistrarRegisterContext context, CancellationToken ct) => _domains.RegisterAsync(context, ct);

    public Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> TransferAsync(
        RegistrarTransferContext context, CancellationToken ct) => _transfers.TransferAsync(context, ct);

    public Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> RenewAsync(
        RegistrarRenewContext context, CancellationToken ct) => _domains.RenewAsync(context, ct);

    public Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> CheckDomainActiveAsync(
        RegistrarDomainContext context, CancellationToken ct) => _transfers.CheckDomainActiveAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> CancelTransferAsync(
        RegistrarDomainContext context, CancellationToken ct) => _transfers.CancelTransferAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> InitiateOutgoingTransferAsync(
        RegistrarDomainContext context, CancellationToken ct) => _transfers.InitiateOutgoingTransferAsync(context, ct);

    /// <summary>
    /// The task is already completed, so callers get NotSupported without any await on Enom.
    /// </summary>
    public Task<ValueResult<RegistrarEppCode, RegistrarRefusalReason>> GetEppCodeAsync(
        RegistrarDomainContext context, CancellationToken ct) =>
        Task.FromResult(ValueResult<RegistrarEppCode, RegistrarRefusalReason>.NotSupported());

    /// <summary>
    /// Nameserver changes use _nameservers and DNS record calls use _hosts, both built over the
    /// same nameserver client.
    /// </summary>
    public Task<OperationResult<RegistrarRefusalReason>> SetNameserversAsync(
        RegistrarNameserversContext context, CancellationToken ct) => _nameservers.SetNameserversAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> SetAutoRenewAsync(
        RegistrarFlagContext context, CancellationToken ct) => _domains.SetAutoRenewAsync(context, ct);

    /// <summary>
    /// This is the same _privacy instance that _domains was given in the constructor.
    /// </summary>
    public Task<OperationResult<RegistrarRefusalReason>> SetWhoisPrivacyAsync(
        RegistrarFlagContext context, CancellationToken ct) => _privacy.SetAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> SetRegistrarLockAsync(
        RegistrarFlagContext context, CancellationToken ct) => _domains.SetRegistrarLockAsync(context, ct);

    public Task<ValueResult<RegistrarContact, RegistrarRefusalReason>> GetContactAsync(
        RegistrarDomainContext context, CancellationToken ct) => _contacts.GetContactAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> SetContactAsync(
        RegistrarContactContext context, CancellationToken ct) => _contacts.SetContactAsync(context, ct);

    public Task<ValueResult<IReadOnlyList<RegistrarDnsRecord>, RegistrarRefusalReason>> GetDnsRecordsAsync(
        RegistrarDomainContext context, CancellationToken ct) => _hosts.GetDnsRecordsAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> AddDnsRecordAsync(
        RegistrarDnsRecordContext context, CancellationToken ct) => _hosts.AddDnsRecordAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> UpdateDnsRecordAsync(
        RegistrarDnsRecordUpdateContext context, CancellationToken ct) => _hosts.UpdateDnsRecordAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> DeleteDnsRecordAsync(
        RegistrarDnsRecordRemovalContext context, CancellationToken ct) => _hosts.DeleteDnsRecordAsync(context, ct);

    public Task<ValueResult<IReadOnlyList<RegistrarTldPricing>, RegistrarRefusalReason>> GetTldPricingAsync(
        RegistrarPricingContext context, CancellationToken ct) => _pricing.GetTldPricingAsync(context, ct);

    public Task<ValueResult<RegistrarDomainPage, RegistrarRefusalReason>> ListDomainsAsync(
        RegistrarDomainListContext context, CancellationToken ct) => _portfolio.ListDomainsAsync(context, ct);

    /// <summary>
    /// GetStatusAsync calls this method too, so the health report and the platform's connection
    /// test share one code path.
    /// </summary>
    public Task<PanelConnectionTestResult> TestConnectionAsync(
        RegistrarTestConnectionContext context, CancellationToken ct) => _domains.TestConnectionAsync(context, ct);

    /// <summary>Reports health by testing the configured account; test mode is assumed unless the
    /// setting says otherwise.</summary>
    public async Task<PluginStatusReport> GetStatusAsync(CancellationToken ct)
    {
        // A missing or unparsable test_mode falls back to true: "false" yields false, but "no" or
        // an absent setting yields true.
        var testMode = bool.TryParse(GetConfig("test_mode"), out var flag) ? flag : true;
        // The account id and API key come from this module's settings, and the two middle
        // arguments are left null.
        var connection = new RegistrarConnection(GetConfig("account_id"), GetConfig("api_key"),
            null, null, testMode);

        // The report is built from the connection test result together with the same testMode
        // value used to build the connection.
        return EnomStatusReports.From(
            await TestConnectionAsync(new RegistrarTestConnectionContext(connection), ct), testMode);
    }

    /// <summary>
    /// Email forwarding toggles and rule changes all go to _forwarding.
    /// </summary>
    public Task<OperationResult<RegistrarRefusalReason>> SetEmailForwardingAsync(
        RegistrarFlagContext context, CancellationToken ct) => _forwarding.SetEmailForwardingAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> AddEmailForwardingRuleAsync(
        RegistrarEmailForwardingRuleContext context, CancellationToken ct) =>
        _forwarding.AddEmailForwardingRuleAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> UpdateEmailForwardingRuleAsync(
        RegistrarEmailForwardingRuleContext context, CancellationToken ct) =>
        _forwarding.UpdateEmailForwardingRuleAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> DeleteEmailForwardingRuleAsync(
        RegistrarEmailForwardingRemovalContext context, CancellationToken ct) =>
        _forwarding.DeleteEmailForwardingRuleAsync(context, ct);
}
