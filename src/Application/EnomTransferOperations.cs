using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Application.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>
/// Maps the panel's transfer calls onto IEnomTransferApi: a transfer in, its progress, its cancellation, and the
/// release of a held name to another registrar. Every public method resolves the account and the name first.
/// </summary>
internal sealed class EnomTransferOperations
{
    private readonly IEnomDomainApi _domains;
    private readonly IEnomTransferApi _transfers;

    public EnomTransferOperations(IEnomDomainApi domains, IEnomTransferApi transfers)
    {
        _domains = domains;
        _transfers = transfers;
    }

    public async Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> TransferAsync(
        RegistrarTransferContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryAccount(context.Connection, out var account))
            return EnomResults.Fault<RegistrarOrder>(EnomTargetFault.NotConfigured);
        if (!EnomDomainName.TryParse(context.DomainName, out var name))
            return Refused(RegistrarRefusalReason.InvalidDomainName);

        // A name the account already holds, or one with a transfer order still open, is already done,
        // so a repeated request never orders a second transfer.
        var info = await _domains.GetInfoAsync(account, name, ct);
        if (info.Succeeded(out var domain, out var infoKind))
            return ValueResult<RegistrarOrder, RegistrarRefusalReason>.AlreadyDone(
                new RegistrarOrder(name.Full, domain.ExpiresAt, false));
        if (infoKind != EnomFailureKind.DomainNotHeld)
            return EnomResults.Failure<RegistrarOrder>(infoKind, RegistrarRefusalReason.TransferNotPossible);

        var orders = await _transfers.GetOrdersAsync(account, name, ct);
        if (!orders.Succeeded(out var existing, out var ordersKind))
            return EnomResults.Failure<RegistrarOrder>(ordersKind, RegistrarRefusalReason.TransferNotPossible);
        if (existing.Any(IsOpen))
            return ValueResult<RegistrarOrder, RegistrarRefusalReason>.AlreadyDone(
                new RegistrarOrder(name.Full, null, true));

        if (!EnomContactMapper.TryToEnom(context.Contact, out var registrant)
            || !EnomContactMapper.TryToEnom(context.RoleContacts, registrant, out var roles))
            return Refused(RegistrarRefusalReason.IncompleteContact);

        var (attributes, attributeRefusal) = await EnomExtendedAttributeChecks.ResolveAsync(
            _domains, account, name, context.ExtendedAttributes, ct);
        if (attributeRefusal is not null)
            return attributeRefusal;

        var created = await _transfers.CreateAsync(account,
            new EnomTransferPurchase(name, context.AuthorizationCode, registrant, roles, attributes), ct);
        return created.Succeeded(out var failure)
            ? ValueResult<RegistrarOrder, RegistrarRefusalReason>.Done(new RegistrarOrder(name.Full, null, true))
            : EnomResults.Failure<RegistrarOrder>(failure, RegistrarRefusalReason.TransferNotPossible);
    }

    public async Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> CheckDomainActiveAsync(
        RegistrarDomainContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain, out var target, out var fault))
            return EnomResults.Fault<RegistrarOrder>(fault);

        var info = await _domains.GetInfoAsync(target.Account, target.Name, ct);
        if (info.Succeeded(out var domain, out var infoKind))
            return ValueResult<RegistrarOrder, RegistrarRefusalReason>.Done(
                new RegistrarOrder(target.Name.Full, domain.ExpiresAt, false));
        if (infoKind != EnomFailureKind.DomainNotHeld)
            return EnomResults.Failure<RegistrarOrder>(infoKind, RegistrarRefusalReason.TransferNotPossible);

        // A registration still processing is pending; a name Enom has never seen reads as not held here too.
        var registration = await _domains.GetRegistrationAsync(target.Account, target.Name, ct);
        if (registration.Succeeded(out var state, out var registrationKind))
        {
            if (state.Status == EnomRegistrationStatus.Processing)
                return Pending(target);
        }
        else if (registrationKind != EnomFailureKind.DomainNotHeld)
        {
            return EnomResults.Failure<RegistrarOrder>(registrationKind, RegistrarRefusalReason.TransferNotPossible);
        }

        var orders = await _transfers.GetOrdersAsync(target.Account, target.Name, ct);
        if (!orders.Succeeded(out var list, out var ordersKind))
            return EnomResults.Failure<RegistrarOrder>(ordersKind, RegistrarRefusalReason.TransferNotPossible);
        if (list.Any(IsOpen))
            return Pending(target);

        // Only the last order speaks for the name: a completed one has brought it in, whose expiry the next
        // domain read gives; a refused or cancelled one ended the transfer.
        return list.Count == 0
            ? ValueResult<RegistrarOrder, RegistrarRefusalReason>.NotFound()
            : list[^1].Status == EnomTransferStatus.Complete
                ? ValueResult<RegistrarOrder, RegistrarRefusalReason>.Done(
                    new RegistrarOrder(target.Name.Full, null, false))
                : Refused(RegistrarRefusalReason.TransferNotPossible);
    }

    public async Task<OperationResult<RegistrarRefusalReason>> CancelTransferAsync(
        RegistrarDomainContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain, out var target, out var fault))
            return EnomResults.Fault(fault);

        var orders = await _transfers.GetOrdersAsync(target.Account, target.Name, ct);
        if (!orders.Succeeded(out var list, out var kind))
            return EnomResults.Failure(kind, RegistrarRefusalReason.TransferNotPossible);

        // No open order is the caller's goal already met, as a DNS record already gone is, unless the last order
        // completed: that transfer went through and can no longer be cancelled.
        var open = list.Where(IsOpen).ToList();
        if (open.Count == 0)
            return list.Count > 0 && list[^1].Status == EnomTransferStatus.Complete
                ? OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.TransferNotPossible)
                : OperationResult<RegistrarRefusalReason>.AlreadyDone();

        foreach (var order in open)
        {
            if (!(await _transfers.CancelAsync(target.Account, order.Id, ct)).Succeeded(out var failure))
                return EnomResults.Failure(failure, RegistrarRefusalReason.TransferNotPossible);
        }

        return OperationResult<RegistrarRefusalReason>.Done();
    }

    public async Task<OperationResult<RegistrarRefusalReason>> InitiateOutgoingTransferAsync(
        RegistrarDomainContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain, out var target, out var fault))
            return EnomResults.Fault(fault);

        // The lock is released first, reading it before writing, so the code only goes out for a name that can
        // leave.
        var unlocked = await EnomSwitches.ApplyAsync(
            () => _domains.GetRegistrarLockAsync(target.Account, target.Name, ct),
            () => _domains.SetRegistrarLockAsync(target.Account, target.Name, false, ct),
            false);
        if (!unlocked.Succeeded)
            return unlocked;

        return (await _transfers.SendAuthorizationAsync(target.Account, target.Name, ct)).Succeeded(out var failure)
            ? OperationResult<RegistrarRefusalReason>.Done()
            : EnomResults.Failure(failure, RegistrarRefusalReason.TransferNotPossible);
    }

    /// <summary>An order that is neither finished nor ended: any status but AuthorizationFailed, Canceled and
    /// Complete.</summary>
    private static bool IsOpen(EnomTransferOrder order) => order.Status is not (EnomTransferStatus.AuthorizationFailed
        or EnomTransferStatus.Canceled or EnomTransferStatus.Complete);

    private static ValueResult<RegistrarOrder, RegistrarRefusalReason> Pending(EnomTarget target) =>
        ValueResult<RegistrarOrder, RegistrarRefusalReason>.Done(new RegistrarOrder(target.Name.Full, null, true));

    private static ValueResult<RegistrarOrder, RegistrarRefusalReason> Refused(RegistrarRefusalReason reason) =>
        ValueResult<RegistrarOrder, RegistrarRefusalReason>.Refused(reason);
}
