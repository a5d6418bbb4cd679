using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Application.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>The email-forwarding operations — the on/off switch, and adding, changing and removing one forwarding
/// line.</summary>
internal sealed class EnomForwardingOperations
{
    private readonly IEnomNameserverApi _nameservers;
    private readonly IEnomForwardingApi _forwarding;
    private readonly IEnomServiceApi _services;

    public EnomForwardingOperations(
        IEnomNameserverApi nameservers,
        IEnomForwardingApi forwarding,
        IEnomServiceApi services)
    {
        _nameservers = nameservers;
        _forwarding = forwarding;
        _services = services;
    }

    /// <summary>
    ///     Switches email forwarding on or off, for a domain on Enom's DNS only. The current state is read first and
    ///     handed to the switch together with the call that changes it.
    /// </summary>
    public async Task<OperationResult<RegistrarRefusalReason>> SetEmailForwardingAsync(
        RegistrarFlagContext context, CancellationToken ct)
    {
        // A connection or domain that does not resolve returns its fault before any call to Enom
        // is made.
        if (!EnomTargets.TryResolve(context.Connection, context.Domain, out EnomTarget target, out EnomTargetFault fault))
            return EnomResults.Fault(fault);

        // A null result means the domain is on Enom's DNS and the switch may go on; anything else
        // is the answer as it stands.
        OperationResult<RegistrarRefusalReason>? hosted = await RequireHostedAsync(target, ct);
        if (hosted is not null) return hosted;

        // Both delegates are handed over uncalled, so whether and when the read and the change run
        // rests with EnomSwitches; the wanted state goes with them.
        return await EnomSwitches.ApplyAsync(
            async () =>
            {
                EnomAnswer<EnomForwarding> current = await _forwarding.GetForwardingAsync(target.Account, target.Name, ct);
                // Only the Enabled flag is passed on; the forwarding lines themselves play no part
                // in the switch.
                return current.Map(forwarding => new EnomFlag(forwarding.Enabled));
            },
            () => context.Enabled
                ? _services.EnableAsync(target.Account, target.Name, EnomService.EmailForwarding, ct)
                : _services.DisableAsync(target.Account, target.Name, EnomService.EmailForwarding, ct),
            context.Enabled);
    }

    /// <summary>Adds a forwarding line, so that mail addressed to it lands at the destination.</summary>
    public Task<OperationResult<RegistrarRefusalReason>> AddEmailForwardingRuleAsync(
        RegistrarEmailForwardingRuleContext context, CancellationToken ct)
    {
        return ChangeAsync(context.Connection, context.Domain, context.Rule.Source, context.Rule.Destination,
            (rules, alias, destination) =>
            {
                // Aliases are matched with ordinal, case-sensitive equality, and only the first
                // match is looked at.
                EnomForwardingRule? existing = rules.FirstOrDefault(rule => rule.Alias == alias);
                if (existing is null)
                {
                    // The new line goes into a fresh array, last, and the list read stays
                    // untouched. For example, 3 lines read give an array of 4 with the new one at
                    // index 3.
                    var added = new EnomForwardingRule[rules.Count + 1];
                    for (var i = 0; i < rules.Count; i++)
                        added[i] = rules[i];
                    added[rules.Count] = new EnomForwardingRule(alias, destination);
                    return new EnomRuleChange(EnomRuleChangeKind.Write, added);
                }

                // A line already points somewhere else: it is not this one, and moving it is a different act.
                return string.Equals(existing.Destination, destination, StringComparison.OrdinalIgnoreCase)
                    ? new EnomRuleChange(EnomRuleChangeKind.AlreadyApplied, rules)
                    : new EnomRuleChange(EnomRuleChangeKind.Refuse, rules);
            }, ct);
    }

    /// <summary>Moves an existing forwarding line to a different destination.</summary>
    public Task<OperationResult<RegistrarRefusalReason>> UpdateEmailForwardingRuleAsync(
        RegistrarEmailForwardingRuleContext context, CancellationToken ct)
    {
        return ChangeAsync(context.Connection, context.Domain, context.Rule.Source, context.Rule.Destination,
            (rules, alias, destination) =>
            {
                // No line with this alias gives NotFound. An update never adds one.
                int index = rules.ToList().FindIndex(rule => rule.Alias == alias);
                if (index < 0) return new EnomRuleChange(EnomRuleChangeKind.NotFound, rules);

                // Destinations are compared ignoring case, so the same address in other letters
                // counts as applied and nothing is written.
                if (string.Equals(rules[index].Destination, destination, StringComparison.OrdinalIgnoreCase))
                    return new EnomRuleChange(EnomRuleChangeKind.AlreadyApplied, rules);

                // The change is made on a copy, and the line keeps its position in the list.
                var replaced = rules.ToList();
                replaced[index] = new EnomForwardingRule(alias, destination);
                return new EnomRuleChange(EnomRuleChangeKind.Write, replaced);
            }, ct);
    }

    /// <summary>
    ///     Removes a forwarding line by its source address. An address the domain does not have is reported done — the
    ///     caller's aim is that the line not be there, and it is not.
    /// </summary>
    public Task<OperationResult<RegistrarRefusalReason>> DeleteEmailForwardingRuleAsync(
        RegistrarEmailForwardingRemovalContext context, CancellationToken ct)
    {
        // A null destination skips the destination check in ChangeAsync, and decide then gets an
        // empty string, which it ignores.
        return ChangeAsync(context.Connection, context.Domain, context.Source, null,
            (rules, alias, _) =>
            {
                // Every line with the alias is removed, not just the first. Equal counts mean none
                // matched, so nothing is written.
                var remaining = rules.Where(rule => rule.Alias != alias).ToList();
                return remaining.Count == rules.Count
                    ? new EnomRuleChange(EnomRuleChangeKind.AlreadyApplied, rules)
                    : new EnomRuleChange(EnomRuleChangeKind.Write, remaining);
            }, ct);
    }

    /// <summary>
    ///     Reads the domain's forwarding, lets <paramref name="decide" /> work the change out from it, and writes the
    ///     result — but reads and writes only while it has reason to.
    /// </summary>
    private async Task<OperationResult<RegistrarRefusalReason>> ChangeAsync(
        RegistrarConnection connection, RegistrarDomain domain, string source, string? destination,
        Func<IReadOnlyList<EnomForwardingRule>, string, string, EnomRuleChange> decide, CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(connection, domain, out EnomTarget target, out EnomTargetFault fault))
            return EnomResults.Fault(fault);

        // A line is keyed by the part of its source that is not the domain, and a destination is one address written
        // plain. A source or destination that does not fit is refused as unsupported rather than sent on, which leaves
        // the forwarding exactly as it was.
        if (!EnomForwardingAddresses.TryAlias(source, target.Name, out string? alias)
            || (destination is not null && !EnomForwardingAddresses.IsDestination(destination)))
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.RequestedOperationNotSupported);

        // This comes after the address checks, so a source or destination that does not fit is
        // refused without a call to Enom.
        OperationResult<RegistrarRefusalReason>? hosted = await RequireHostedAsync(target, ct);
        if (hosted is not null) return hosted;

        // A failed read stops here, before decide runs, so nothing is written.
        if (!(await _forwarding.GetForwardingAsync(target.Account, target.Name, ct))
            .Succeeded(out EnomForwarding forwarding, out EnomFailureKind readFailure))
            return EnomResults.Failure(readFailure, RegistrarRefusalReason.RequestedOperationNotSupported);

        // The alias is set here, since TryAlias succeeded. The destination is trimmed before
        // decide compares or stores it.
        EnomRuleChange change = decide(forwarding.Rules, alias, destination?.Trim() ?? string.Empty);

        // Only Write calls Enom again, and it sends the whole list decide returned, not just the
        // changed line.
        switch (change.Kind)
        {
            case EnomRuleChangeKind.AlreadyApplied:
                return OperationResult<RegistrarRefusalReason>.AlreadyDone();
            case EnomRuleChangeKind.NotFound:
                return OperationResult<RegistrarRefusalReason>.NotFound();
            case EnomRuleChangeKind.Refuse:
                return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.RequestedOperationNotSupported);
            case EnomRuleChangeKind.Write:
                return (await _forwarding.SetRulesAsync(target.Account, target.Name, change.Rules, ct))
                    .Succeeded(out EnomFailureKind writeFailure)
                        ? OperationResult<RegistrarRefusalReason>.Done()
                        : EnomResults.Failure(writeFailure, RegistrarRefusalReason.RequestedOperationNotSupported);
            // A kind this switch does not handle throws rather than being reported as a result.
            default:
                throw new ArgumentOutOfRangeException(nameof(change), change.Kind, "Not a change the plugin knows.");
        }
    }

    /// <summary>Fails for a domain the host does not point at Enom's DNS: a forwarding written there would be dead.</summary>
    private async Task<OperationResult<RegistrarRefusalReason>?> RequireHostedAsync(EnomTarget target, CancellationToken ct)
    {
        if (!(await _nameservers.GetNameserversAsync(target.Account, target.Name, ct))
            .Succeeded(out EnomNameservers nameservers, out EnomFailureKind failure))
            return EnomResults.Failure(failure, RegistrarRefusalReason.RequestedOperationNotSupported);

        // Null means go on. A domain on other DNS gets NotSupported, and a failed lookup gets the
        // failure.
        return nameservers.UsesEnomDns ? null : OperationResult<RegistrarRefusalReason>.NotSupported();
    }
}
