using System.Threading;
using System.Threading.Tasks;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>
///     The operations behind EnomRegistrar's contact doors, one to a door - which resolve the name of the
///     records the domain is under and read or replace the contact detail the registry holds there.
/// </summary>
internal sealed class EnomContactOperations
{
    private readonly IEnomContactApi _contacts;

    public EnomContactOperations(IEnomContactApi contacts)
    {
        _contacts = contacts;
    }

    /// <summary>Reads the domain's registrant detail.</summary>
    public async Task<ValueResult<RegistrarContact, RegistrarRefusalReason>> GetContactAsync(
        RegistrarDomainContext context, CancellationToken ct)
    {
        // Resolved before any registrar call, so a bad connection or domain costs no request.
        if (!EnomTargets.TryResolve(context.Connection, context.Domain, out var target, out var targetFault))
        {
            return EnomResults.Fault<RegistrarContact>(targetFault);
        }

        var got = await _contacts.GetContactsAsync(target.Account, target.Name, ct);
        if (!got.Succeeded(out var contacts, out var failure))
        {
            return EnomResults.Failure<RegistrarContact>(failure);
        }

        // A domain with no registrant reads as NotFound, not as a failure.
        return contacts.Registrant is { } registrant
            ? ValueResult<RegistrarContact, RegistrarRefusalReason>.Done(EnomContactMapper.ToHost(registrant))
            : ValueResult<RegistrarContact, RegistrarRefusalReason>.NotFound();
    }

    /// <summary>
    ///     Replaces the domain's registrant detail. Idempotent left to right: where the detail already holds
    ///     exactly what's wanted - carried through the mapper, so the comparison is on the bytes that would be sent -
    ///     the call acts on nothing and reports
    ///     <see cref="OperationResult{TRefusal}.AlreadyDone" />
    /// </summary>
    public async Task<OperationResult<RegistrarRefusalReason>> SetContactAsync(RegistrarContactContext context,
        CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain, out var target, out var targetFault))
        {
            return EnomResults.Fault(targetFault);
        }

        // NC=1 carries no contacts beyond the registrant - a refusal, so an order isn't quietly left without its tech, admin or billing contacts
        if (context.RoleContacts != RegistrarRoleContacts.None || context.ExtendedAttributes.Count > 0)
        {
            // Extended attributes are refused for the same reason, since NC=1 has nowhere to carry
            // them.
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.UnacceptableInput);
        }

        // Mapped before the read, so a contact that won't map is refused without a registrar call.
        if (!EnomContactMapper.TryToEnom(context.Contact, out var wanted))
        {
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.UnacceptableInput);
        }

        var current = await _contacts.GetContactsAsync(target.Account, target.Name, ct);
        if (!current.Succeeded(out var contacts, out var failure))
        {
            return EnomResults.Failure(failure);
        }

        // wanted is already trimmed and upper-cased, so a contact differing only by surrounding
        // spaces or country case is compared as it would be sent.
        if (contacts.Registrant is { } existing && existing.SameAs(wanted))
        {
            return OperationResult<RegistrarRefusalReason>.AlreadyDone(); // already holding exactly this
        }

        // Reached when the registrant is missing or differs. A missing registrant is written, not
        // reported as NotFound.
        var set = await _contacts.SetRegistrantAsync(target.Account, target.Name, wanted, ct);

        return set.Succeeded(out var writeFailure)
            ? OperationResult<RegistrarRefusalReason>.Done()
            : EnomResults.Failure(writeFailure);
    }
}
