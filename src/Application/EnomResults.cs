/*
 * Maps Enom failure kinds and target-resolution faults onto the platform's OperationResult and
 * ValueResult shapes, with a generic twin of each method for operations that return a value. A
 * target fault becomes a RegistrarNotConfigured refusal for NotConfigured and not found for any
 * other fault. Refusal reasons come from one switch, in which PolicyViolation takes the
 * caller-supplied policy, defaulting to OperationRefused.
 */
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Application.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;
using Hostpanel.Sdk.Plugins.Registrar;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>
/// Turns an Enom failure into a platform answer. <see cref="EnomFailureKind.DomainNotHeld"/> is the one
/// kind that becomes <i>not found</i> instead of a refusal.
/// </summary>
internal static class EnomResults
{
    /// <summary>
    /// Failure(InsufficientFunds) gives Refused(InsufficientBalance), and Failure(PolicyViolation,
    /// TransferNotPossible) gives Refused(TransferNotPossible).
    /// </summary>
    public static OperationResult<RegistrarRefusalReason> Failure(EnomFailureKind kind,
        RegistrarRefusalReason policy = RegistrarRefusalReason.OperationRefused) =>
        kind is EnomFailureKind.DomainNotHeld
            ? OperationResult<RegistrarRefusalReason>.NotFound()
            : OperationResult<RegistrarRefusalReason>.Refused(ReasonOf(kind, policy));

    /// <summary>
    /// Uses the same mapping as the non-generic overload, for operations that return a value.
    /// </summary>
    public static ValueResult<T, RegistrarRefusalReason> Failure<T>(EnomFailureKind kind,
        RegistrarRefusalReason policy = RegistrarRefusalReason.OperationRefused) where T : class =>
        kind is EnomFailureKind.DomainNotHeld
            ? ValueResult<T, RegistrarRefusalReason>.NotFound()
            : ValueResult<T, RegistrarRefusalReason>.Refused(ReasonOf(kind, policy));

    /// <summary>
    /// Every fault other than NotConfigured, whatever its kind, is reported as not found.
    /// </summary>
    public static OperationResult<RegistrarRefusalReason> Fault(EnomTargetFault fault) =>
        fault is EnomTargetFault.NotConfigured
            ? OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.RegistrarNotConfigured)
            : OperationResult<RegistrarRefusalReason>.NotFound();

    public static ValueResult<T, RegistrarRefusalReason> Fault<T>(EnomTargetFault fault) where T : class =>
        fault is EnomTargetFault.NotConfigured
            ? ValueResult<T, RegistrarRefusalReason>.Refused(RegistrarRefusalReason.RegistrarNotConfigured)
            : ValueResult<T, RegistrarRefusalReason>.NotFound();

    /// <summary>
    /// An unlisted kind throws ArgumentOutOfRangeException instead of being mapped, so each new
    /// EnomFailureKind needs an arm here before it reaches a caller.
    /// </summary>
    private static RegistrarRefusalReason ReasonOf(EnomFailureKind kind, RegistrarRefusalReason policy) => kind switch
    {
        EnomFailureKind.NotAuthenticated or EnomFailureKind.AccessDenied => RegistrarRefusalReason.RegistrarNotConfigured,
        EnomFailureKind.InsufficientFunds => RegistrarRefusalReason.InsufficientBalance,
        EnomFailureKind.DomainNotHeld => RegistrarRefusalReason.OperationRefused,
        EnomFailureKind.TldNotSupported => RegistrarRefusalReason.TldNotSupportedByRegistrar,
        EnomFailureKind.DomainTaken => RegistrarRefusalReason.DomainNotAvailable,
        EnomFailureKind.NameserverRejected => RegistrarRefusalReason.NameserversRejected,
        EnomFailureKind.ContactRejected => RegistrarRefusalReason.ContactRejected,
        EnomFailureKind.DnsRecordRejected => RegistrarRefusalReason.DnsRecordRejected,
        EnomFailureKind.EppRejected => RegistrarRefusalReason.TransferNotPossible,
        EnomFailureKind.PolicyViolation => policy,
        EnomFailureKind.ServiceNotOffered => RegistrarRefusalReason.OperationRefused,
        _ => throw new ArgumentOutOfRangeException(nameof(kind), kind, "Not a refusal the plugin knows."),
    };
}
