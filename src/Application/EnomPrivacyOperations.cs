/*
 * Brings a domain's WHOIS privacy service to a requested on or off state with as few Enom calls as
 * needed. EnsureAsync reads the domain's contact set, whose privacy part says whether the service
 * exists, is enabled and is allowed, and picks a disable, enable or purchase call, or no call at
 * all. SetAsync resolves the platform connection and domain into a target, runs EnsureAsync and
 * maps its outcome to a platform result, while Changed folds each service call's answer into
 * Changed or its fault.
 */
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Provisioning;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>Makes WHOIS privacy match a requested state.</summary>
internal sealed class EnomPrivacyOperations(IEnomContactApi contacts, IEnomServiceApi services)
{
    /// <summary><c>true</c> makes the service present and on, <c>false</c> makes it absent or
    /// off; re-asking for the state it is already in changes nothing.</summary>
    public async Task<EnomAnswer<EnomChange>> EnsureAsync(EnomTarget target, bool wanted,
        CancellationToken cancellationToken)
    {
        // A failed contact read stops here, before any service call, and passes the read's fault
        // on unchanged.
        if (!(await contacts.GetContactsAsync(target.Account, target.Name, cancellationToken))
                .Succeeded(out var contactSet, out var contactFault))
            return EnomAnswer<EnomChange>.Failed(contactFault);

        var privacy = contactSet.Privacy;
        // Turning privacy off calls disable only when the service both exists and is on; an absent
        // or already-off service reports Unchanged.
        if (!wanted)
            return privacy is { Exists: true, Enabled: true }
                ? Changed(await services.DisableAsync(target.Account, target.Name, EnomService.WhoisPrivacy,
                    cancellationToken))
                : EnomAnswer<EnomChange>.Ok(EnomChange.Unchanged);

        if (privacy.Enabled)
            return EnomAnswer<EnomChange>.Ok(EnomChange.Unchanged);

        // A service that exists but is off is re-enabled rather than bought a second time.
        if (privacy.Exists) return Changed(await services.EnableAsync(target.Account, target.Name,
            EnomService.WhoisPrivacy, cancellationToken));

        // With no service yet, privacy is bought if allowed; otherwise the answer is
        // ServiceNotOffered, which EnomResults maps to OperationRefused.
        return privacy.Allowed
            ? Changed(await services.PurchasePrivacyAsync(target.Account, target.Name, cancellationToken))
            : EnomAnswer<EnomChange>.Failed(EnomFailureKind.ServiceNotOffered);
    }

    /// <summary>Turns the suite's neutral flag into the matching platform answer, where
    /// <i>no change needed</i> is a success and never a failure.</summary>
    public async Task<OperationResult<RegistrarRefusalReason>> SetAsync(RegistrarFlagContext context,
        CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain, out var target, out var fault))
            return EnomResults.Fault(fault);

        if (!(await EnsureAsync(target, context.Enabled, ct)).Succeeded(out var change, out var refusal))
            return EnomResults.Failure(refusal);

        // Unchanged becomes AlreadyDone, so repeating a request still reads as success.
        return change.WasChanged ? OperationResult<RegistrarRefusalReason>.Done()
            : OperationResult<RegistrarRefusalReason>.AlreadyDone();
    }

    private static EnomAnswer<EnomChange> Changed(EnomAnswer answer)
    {
        if (!answer.Succeeded(out var fault)) return EnomAnswer<EnomChange>.Failed(fault);

        return EnomAnswer<EnomChange>.Ok(EnomChange.Changed);
    }
}
