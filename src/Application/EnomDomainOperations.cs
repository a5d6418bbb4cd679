/*
 * Carries out registrar domain requests against an Enom account: availability checks,
 * registration, renewal, lock and auto-renew switches, and connection tests. Each public method
 * first resolves the account, or the account and parsed name, from the connection and turns a
 * missing configuration into a fault. It then calls the domain API and maps the success or failure
 * kind into the panel's result types. Registration and renewal detect work already done, so a
 * repeated request returns AlreadyDone instead of ordering again. Registration also resolves
 * extended attributes through EnomExtendedAttributeChecks and hands WHOIS privacy to the shared
 * privacy operations once the name is held.
 */
using System.Diagnostics.CodeAnalysis;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Provisioning;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Application.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>
/// Keeps no per-request state; both injected dependencies are shared by every call.
/// </summary>
internal sealed class EnomDomainOperations
{
    private readonly IEnomDomainApi _domains;
    private readonly EnomPrivacyOperations _privacy;

    public EnomDomainOperations(IEnomDomainApi domains, EnomPrivacyOperations privacy)
    {
        _domains = domains;
        _privacy = privacy;
    }

    public async Task<ValueResult<RegistrarAvailability, RegistrarRefusalReason>> CheckAvailabilityAsync(
        RegistrarAvailabilityContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryAccount(context.Connection, out var account))
            return EnomResults.Fault<RegistrarAvailability>(EnomTargetFault.NotConfigured);
        // An unparsable name is answered as unavailable rather than refused, so malformed input
        // gets a plain no.
        if (!EnomDomainName.TryParse(context.DomainName, out var name))
            return ValueResult<RegistrarAvailability, RegistrarRefusalReason>.Done(
                new RegistrarAvailability(false));

        var answer = await _domains.CheckAsync(account, name, ct);
        // Only Available counts as free; Registered also carries a reason, and any other status
        // reports unavailable with no reason.
        return answer.Succeeded(out var availability, out var kind)
            ? ValueResult<RegistrarAvailability, RegistrarRefusalReason>.Done(
                new RegistrarAvailability(availability.Status == EnomNameStatus.Available)
                {
                    Reason = ReasonOf(availability.Status)
                })
            : EnomResults.Failure<RegistrarAvailability>(kind, RegistrarRefusalReason.UnsupportedTermYears);
    }

    /// <summary>
    /// Steps run in this order: account, name, earlier registration, nameservers, contacts, term,
    /// live availability, extended attributes, then purchase; the first step that fails decides the
    /// result.
    /// </summary>
    public async Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> RegisterAsync(
        RegistrarRegisterContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryAccount(context.Connection, out var account))
            return EnomResults.Fault<RegistrarOrder>(EnomTargetFault.NotConfigured);
        if (!EnomDomainName.TryParse(context.DomainName, out var name))
            return Refused(RegistrarRefusalReason.InvalidDomainName);

        // This runs before any input is validated, so a repeated request for a name already held
        // or still processing returns AlreadyDone even if its nameservers or contacts would now be
        // refused. A held name first gets the privacy asked for, which an earlier attempt that
        // failed or was still pending left unapplied.
        var earlier = await FindEarlierRegistrationAsync(account, name, ct);
        if (earlier is not null)
        {
            // Privacy is attempted only when the earlier result carries an order that is not
            // pending.
            if (earlier.Value is { Pending: false })
                await EnsurePrivacyAsync(new EnomTarget(account, name), context.WhoisPrivacy, ct);
            // A failure from the lookup also leaves here, so an API error stops registration
            // before anything is purchased.
            return earlier;
        }

        // Each nameserver must parse as a domain name and is kept in its full form; the count
        // limit is checked only after all have parsed.
        var nameservers = new List<string>();
        foreach (var raw in context.Nameservers)
        {
            if (!EnomDomainName.TryParse(raw, out var ns))
                return Refused(RegistrarRefusalReason.InvalidNameserver);
            nameservers.Add(ns.Full);
        }
        if (nameservers.Count > EnomLimits.MaxNameservers)
            return Refused(RegistrarRefusalReason.InvalidNameserver);

        // Role contacts are mapped against the registrant, and a failure in either mapping refuses
        // the whole order as incomplete.
        if (!EnomContactMapper.TryToEnom(context.Contact, out var registrant)
            || !EnomContactMapper.TryToEnom(context.RoleContacts, registrant, out var roles))
            return Refused(RegistrarRefusalReason.IncompleteContact);

        // The plugin-wide limits are checked before any call; the per-name limits from the live
        // check are applied next. Example: with plugin limits of 1 to 10 and a name allowing 1 to
        // 5, a 7-year request passes here and is refused below.
        if (context.Years is < EnomLimits.MinYears or > EnomLimits.MaxYears)
            return Refused(RegistrarRefusalReason.UnsupportedTermYears);

        // The name is checked again because the earlier lookup only covers this account, and the
        // name may be held elsewhere.
        var check = await _domains.CheckAsync(account, name, ct);
        if (!check.Succeeded(out var availability, out var kind))
            return EnomResults.Failure<RegistrarOrder>(kind, RegistrarRefusalReason.UnsupportedTermYears);
        if (availability.Status != EnomNameStatus.Available)
            return Refused(RegistrarRefusalReason.InvalidDomainName);
        if (context.Years < availability.MinYears
            || context.Years > availability.MaxYears
            || (context.WhoisPrivacy && !availability.AllowsWhoisPrivacy))
            return Refused(RegistrarRefusalReason.UnsupportedTermYears);

        // When no attributes are given the input is passed through unchanged; otherwise a refusal
        // ends the order before purchase.
        var (attributes, attributeRefusal) = await EnomExtendedAttributeChecks.ResolveAsync(
            _domains, account, name, context.ExtendedAttributes, ct);
        if (attributeRefusal is not null)
            return attributeRefusal;

        var purchase = new EnomPurchase(
            name, context.Years, context.AutoRenew, nameservers, registrant, roles, attributes);
        var ordered = await _domains.PurchaseAsync(account, purchase, ct);
        if (!ordered.Succeeded(out var order, out var failure))
            return EnomResults.Failure<RegistrarOrder>(failure, RegistrarRefusalReason.UnsupportedTermYears);

        // Privacy is applied only once the order has completed; a pending order returns without
        // it. A privacy failure throws after the purchase has already gone through, and a repeated
        // request applies it.
        if (order.Status == EnomOrderStatus.Completed)
            await EnsurePrivacyAsync(new EnomTarget(account, name), context.WhoisPrivacy, ct);

        // Pending marks an order the registrar has accepted but not finished; its expiry is
        // whatever the purchase reported.
        return ValueResult<RegistrarOrder, RegistrarRefusalReason>.Done(
            new RegistrarOrder(name.Full, order.ExpiresAt, order.Status == EnomOrderStatus.Pending));
    }

    public async Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> RenewAsync(
        RegistrarRenewContext context, CancellationToken ct)
    {
        // TryResolve yields the account and parsed name together, or a fault that is returned
        // as-is.
        if (!EnomTargets.TryResolve(context.Connection, context.Domain, out var target, out var fault))
            return EnomResults.Fault<RegistrarOrder>(fault);
        if (context.Years is < EnomLimits.MinYears or > EnomLimits.MaxYears)
            return Refused(RegistrarRefusalReason.UnsupportedTermYears);

        var info = await _domains.GetInfoAsync(target.Account, target.Name, ct);
        if (!info.Succeeded(out var domain, out var kind))
            return EnomResults.Failure<RegistrarOrder>(kind, RegistrarRefusalReason.UnsupportedTermYears);

        // The renewal counts as done when the current expiry already reaches the expected expiry
        // plus the requested years, less the tolerance. Example: expected expiry E and 2 years, so
        // a current expiry at or after E plus 2 years minus the tolerance returns AlreadyDone
        // without extending. With no expected expiry every call extends.
        if (context.CurrentExpiresAt is { } expectedExpiry
            && domain.ExpiresAt >= expectedExpiry.AddYears(context.Years) - EnomLimits.ExpiryTolerance)
            return ValueResult<RegistrarOrder, RegistrarRefusalReason>.AlreadyDone(
                new RegistrarOrder(target.Name.Full, domain.ExpiresAt, false));

        var extended = await _domains.ExtendAsync(target.Account, target.Name, context.Years, ct);
        return extended.Succeeded(out var order, out var failure)
            ? ValueResult<RegistrarOrder, RegistrarRefusalReason>.Done(
                new RegistrarOrder(target.Name.Full, order.ExpiresAt, false))
            : EnomResults.Failure<RegistrarOrder>(failure, RegistrarRefusalReason.UnsupportedTermYears);
    }

    public async Task<OperationResult<RegistrarRefusalReason>> SetRegistrarLockAsync(
        RegistrarFlagContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain, out var target, out var fault))
            return EnomResults.Fault(fault);

        // The read and the write are passed as delegates with the wanted value; neither API call
        // runs until ApplyAsync invokes it.
        return await EnomSwitches.ApplyAsync(
            () => _domains.GetRegistrarLockAsync(target.Account, target.Name, ct),
            () => _domains.SetRegistrarLockAsync(target.Account, target.Name, context.Enabled, ct),
            context.Enabled);
    }

    public async Task<OperationResult<RegistrarRefusalReason>> SetAutoRenewAsync(
        RegistrarFlagContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain, out var target, out var fault))
            return EnomResults.Fault(fault);

        // Same pattern as the registrar lock, applied to the auto-renew flag.
        return await EnomSwitches.ApplyAsync(
            () => _domains.GetAutoRenewAsync(target.Account, target.Name, ct),
            () => _domains.SetAutoRenewAsync(target.Account, target.Name, context.Enabled, ct),
            context.Enabled);
    }

    public async Task<PanelConnectionTestResult> TestConnectionAsync(
        RegistrarTestConnectionContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryAccount(context.Connection, out var account))
            return PanelConnectionTestResult.Failed(PanelConnectionOutcome.NotConfigured);
        // A thrown EnomApiException is always reported as unreachable, whatever its cause, unlike
        // a returned failure kind.
        try
        {
            var balance = await _domains.GetBalanceAsync(account, ct);
            if (balance.Succeeded(out var reading, out var kind))
                return PanelConnectionTestResult.Connected(null, reading.DomainCount);
            // Refused credentials and denied access count as an authentication failure; every
            // other failure kind is reported as unreachable.
            var rejected = kind is EnomFailureKind.NotAuthenticated or EnomFailureKind.AccessDenied;
            return PanelConnectionTestResult.Failed(
                rejected ? PanelConnectionOutcome.AuthenticationFailed : PanelConnectionOutcome.Unreachable);
        }
        catch (EnomApiException)
        {
            return PanelConnectionTestResult.Failed(PanelConnectionOutcome.Unreachable);
        }
    }

    /// <summary>
    /// Only Registered maps to a reason; every other status yields null.
    /// </summary>
    private static RegistrarAvailabilityReason? ReasonOf(EnomNameStatus status) =>
        status == EnomNameStatus.Registered ? RegistrarAvailabilityReason.Registered : null;

    private static ValueResult<RegistrarOrder, RegistrarRefusalReason> Refused(RegistrarRefusalReason reason) =>
        ValueResult<RegistrarOrder, RegistrarRefusalReason>.Refused(reason);

    /// <summary>
    /// Returns null when the name is neither held by the account nor being registered, meaning
    /// registration may go ahead; any other result is AlreadyDone or a failure to hand back. A held
    /// name gives its expiry and a finished order; a processing registration gives a pending order
    /// with no expiry. DomainNotHeld is the only failure kind treated as not found.
    /// </summary>
    private async Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>?> FindEarlierRegistrationAsync(
        EnomAccount account, EnomDomainName name, CancellationToken ct)
    {
        var info = await _domains.GetInfoAsync(account, name, ct);
        if (info.Succeeded(out var domain, out var infoKind))
            return ValueResult<RegistrarOrder, RegistrarRefusalReason>.AlreadyDone(
                new RegistrarOrder(name.Full, domain.ExpiresAt, false));
        if (infoKind != EnomFailureKind.DomainNotHeld)
            return EnomResults.Failure<RegistrarOrder>(infoKind, RegistrarRefusalReason.UnsupportedTermYears);

        var registration = await _domains.GetRegistrationAsync(account, name, ct);
        if (!registration.Succeeded(out var state, out var kind))
            return kind == EnomFailureKind.DomainNotHeld
                ? null
                : EnomResults.Failure<RegistrarOrder>(kind, RegistrarRefusalReason.UnsupportedTermYears);

        return state.Status == EnomRegistrationStatus.Processing
            ? ValueResult<RegistrarOrder, RegistrarRefusalReason>.AlreadyDone(
                new RegistrarOrder(name.Full, null, true))
            : null;
    }

    /// <summary>
    /// Does nothing when privacy was not requested and only ever turns privacy on. A failed
    /// follow-up throws, so the caller sees an error even though the purchase went through.
    /// </summary>
    private async Task EnsurePrivacyAsync(EnomTarget target, bool whoisPrivacy, CancellationToken ct)
    {
        if (!whoisPrivacy)
            return;
        var applied = await _privacy.EnsureAsync(target, true, ct);
        if (!applied.Succeeded(out _, out var kind))
            throw new EnomApiException(EnomApiFault.FollowUpRefused, EnomCommand.Purchase, failure: kind);
    }
}

/// <summary>
/// Looks up the name's attribute rules only when the caller supplied attributes, and returns either
/// the attributes to submit or a ready-made refusal.
/// </summary>
internal static class EnomExtendedAttributeChecks
{
    /// <summary>
    /// Shared empty map returned with every refusal, so the attributes slot is never null.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> NoAttributes =
        new Dictionary<string, string>();

    public static async Task<(
        IReadOnlyDictionary<string, string> Attributes,
        ValueResult<RegistrarOrder, RegistrarRefusalReason>? Refusal)> ResolveAsync(
        IEnomDomainApi domains,
        EnomAccount account,
        EnomDomainName name,
        IReadOnlyDictionary<string, string> given,
        CancellationToken ct)
    {
        // With nothing given, no API call is made and the empty input itself is submitted.
        if (given.Count == 0)
            return (given, null);
        var description = await domains.GetExtendedAttributesAsync(account, name, ct);
        if (!description.Succeeded(out var attributes, out var kind))
            return (NoAttributes, EnomResults.Failure<RegistrarOrder>(
                kind, RegistrarRefusalReason.UnsupportedTermYears));
        // Attributes that fail the rules are refused as an incomplete contact.
        return EnomExtendedAttributeRules.TryResolve(attributes, given, out var submitted)
            ? (submitted, null)
            : (NoAttributes, ValueResult<RegistrarOrder, RegistrarRefusalReason>.Refused(
                RegistrarRefusalReason.IncompleteContact));
    }
}
