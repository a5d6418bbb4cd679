using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// Classifies eNom response codes into the portable <see cref="EnomFailureKind"/> vocabulary, and
/// decides which failures are transient. Pure and static, so the classification works without a
/// network call — the plugin merely translates the verdict.
/// </summary>
/// <remarks>
/// <para>
/// The classification is deliberately conservative: an eNom code that does not carry a confident
/// meaning stays <c>null</c>, rather than being mislabelled. A wrong kind poisons the backlog (a
/// billing failure mistaken for a transient outage is retried forever; a real lapse mistaken for an
/// access fault is never retried), so "unclassified" is always safer than a guess.
/// </para>
/// </remarks>
internal static class EnomFailures
{
    /// <summary>Classifies a parsed eNom response, or returns <c>null</c> when it is not confident.</summary>
    public static EnomFailureKind? Classify(EnomResponseNumber number)
    {
        // `Parameter = DomainNotUnderAccount` is the one code that means "this account does not
        // hold the domain" outright, whatever operation produced it.
        if (number.Parameter == EnomResponseParameter.DomainNotUnderAccount)
        {
            // Checked before every other rule, so this parameter yields DomainNotHeld even when
            // the origin is Authentication or the error is Unauthorized.
            return EnomFailureKind.DomainNotHeld;
        }

        // Access parameters must be matched before the Authentication origin test, which would
        // otherwise label them NotAuthenticated rather than AccessDenied.
        if (number.Parameter is EnomResponseParameter.AccessStoredProcedure or EnomResponseParameter.AccessControlLock
            or EnomResponseParameter.AccessEscrowHold or EnomResponseParameter.AccessInvalidPartyId
            or EnomResponseParameter.AccessInvalidAccessType)
        {
            return EnomFailureKind.AccessDenied;
        }

        // An authentication refusal that reached here was not an access fault (those are matched
        // above), so it is a bad or missing credential — the system origin unambiguously
        // says so.
        if (number.Origin == EnomResponseSystem.Authentication)
        {
            return EnomFailureKind.NotAuthenticated;
        }

        // Only these two errors are classified regardless of parameter; every other error goes to
        // the parameter rules and may still end as null.
        return number.Error switch
        {
            EnomResponseError.Unauthorized => EnomFailureKind.AccessDenied,
            EnomResponseError.InsufficientBalance => EnomFailureKind.InsufficientFunds,
            _ => ClassifyByParameter(number),
        };
    }

    /// <summary>Classifies a raw numeric RRP code, for failures below the HTTP layer.</summary>
    public static EnomFailureKind? Classify(int rrpCode) => rrpCode switch
    {
        EnomRrpCodes.AuthenticationFailed => EnomFailureKind.NotAuthenticated,
        EnomRrpCodes.AuthorizationFailed => EnomFailureKind.AccessDenied,
        EnomRrpCodes.CreditLimitExceeded => EnomFailureKind.InsufficientFunds,
        EnomRrpCodes.NotUnique or EnomRrpCodes.AlreadyRegistered => EnomFailureKind.DomainTaken,
        EnomRrpCodes.AlreadyFlaggedForTransfer or EnomRrpCodes.EntityOnHold or EnomRrpCodes.NotUpForRenewal
        or EnomRrpCodes.ParentStatusForbids or EnomRrpCodes.DomainStatusForbids or EnomRrpCodes.DomainPendingTransfer
        or EnomRrpCodes.AlreadyRenewed => EnomFailureKind.PolicyViolation,
        _ => null,
    };

    /// <summary>
    /// Whether a parsed failure is worth retrying — the registry cannot reach its own systems, or is
    /// refusing for now. A refused or corrupt request, and a missing or mistyped credential, are
    /// permanent: repeating them changes nothing.
    /// </summary>
    public static bool IsTransient(EnomResponseNumber number)
    {
        // Any error from the System origin counts as transient, whatever its code; other origins
        // are transient only for the listed errors.
        return number.Origin is EnomResponseSystem.System
            || number.Error is EnomResponseError.Maintenance
                or EnomResponseError.ConnectionFailed
                or EnomResponseError.FailedToRetrieve;
    }

    /// <summary>Whether a numeric RRP code is worth retrying.</summary>
    public static bool IsTransient(int rrpCode) => rrpCode switch
    {
        EnomRrpCodes.ServerErrorClosing or EnomRrpCodes.ServerErrorRetry or EnomRrpCodes.SessionTimeout
            or EnomRrpCodes.TooManySessions or EnomRrpCodes.CommandFailed or EnomRrpCodes.ProxyUnavailable => true,
        _ => false,
    };

    /// <summary>
    /// The checks run in order and the first match wins, so a parameter listed in two groups takes
    /// the earlier kind.
    /// </summary>
    private static EnomFailureKind? ClassifyByParameter(EnomResponseNumber number)
    {
        // A `Tld` parameter is the only honest signal that a TLD was refused; an error code alone
        // (e.g. `Invalid`) is too generic to name the cause.
        if (number.Parameter == EnomResponseParameter.Tld
            && number.Error is EnomResponseError.NotAvailable or EnomResponseError.Invalid)
        {
            // Only these two errors count; any other error on Tld ends in the policy check as
            // PolicyViolation or null.
            return EnomFailureKind.TldNotSupported;
        }

        // Availability and registration parameters share the registry's "is it free?" vocabulary: a
        // *duplicate* means the name is owned, `NotFound` means the account does not hold it, and
        // anything else names a malformed or refused name.
        if (number.Parameter is EnomResponseParameter.Sld or EnomResponseParameter.DomainNameId
            or EnomResponseParameter.DomainName)
        {
            // Domain parameters stop here: an error other than Duplicate or NotFound can only
            // become PolicyViolation or null, never a contact or name-server kind.
            return number.Error switch
            {
                EnomResponseError.Duplicate => EnomFailureKind.DomainTaken,
                EnomResponseError.NotFound => EnomFailureKind.DomainNotHeld,
                _ => ClassifyPolicy(number),
            };
        }

        // A name server the registry will not accept before a single contact is touched is named
        // apart from a contact failure, so an operator sees which half of the request broke.
        if (number.Parameter is EnomResponseParameter.NameServerName or EnomResponseParameter.NameServerAddress
                or EnomResponseParameter.NameServers
            && (IsMalformedValue(number.Error) || number.Error is EnomResponseError.NotAvailable))
        {
            // Unlike the contact rule below, NotAvailable also counts here, not only a malformed
            // value.
            return EnomFailureKind.NameserverRejected;
        }

        // An unusable contact field — a missing, invalid, out-of-range or mistyped value the registry will not
        // accept — is named apart from a policy breach or a transient outage. Only a *value* matters:
        // an authorisation failure on the same parameter is the account's problem, not the input's,
        // so the value check is what keeps the two apart.
        if ((number.IsContactField()
                || number.Parameter is EnomResponseParameter.RegistrantContact or EnomResponseParameter.ContactGeneric
                    or EnomResponseParameter.ContactInformation)
            && IsMalformedValue(number.Error))
        {
            return EnomFailureKind.ContactRejected;
        }

        // A DNS record the registry will not accept — a missing target, a nested resource record, or
        // a declined value — is named apart from a contact or name-server failure, so an operator
        // sees which part of the request broke rather than a generic refusal.
        if (number.Parameter is EnomResponseParameter.HostRecords or EnomResponseParameter.HostName
                or EnomResponseParameter.HostAddress or EnomResponseParameter.RecordType
                or EnomResponseParameter.MxPreference
            && IsMalformedValue(number.Error))
        {
            return EnomFailureKind.DnsRecordRejected;
        }

        if (number.Parameter is EnomResponseParameter.AuthorizationAnswer or EnomResponseParameter.Authorization
            && number.Error is EnomResponseError.Missing or EnomResponseError.Invalid or EnomResponseError.Declined or EnomResponseError.NotFound)
        {
            // An authorization parameter maps to EppRejected for these four errors only; any other
            // error on it falls through to the policy check.
            return EnomFailureKind.EppRejected;
        }

        // Reached when no parameter rule matched; a null result leaves the failure unclassified
        // rather than guessing a kind.
        return ClassifyPolicy(number);
    }

    private static EnomFailureKind? ClassifyPolicy(EnomResponseNumber number)
    {
        // Either signal alone is enough: the PolicyViolation error from any origin, or any error
        // from the Policy origin.
        return number.Error == EnomResponseError.PolicyViolation || number.Origin == EnomResponseSystem.Policy
            ? EnomFailureKind.PolicyViolation
            : null;
    }

    /// <summary>
    /// Whether a registry error names a field the registry received but could not accept — a value
    /// that is missing, invalid, out of range or of the wrong type. This is deliberately disjoint from an authorisation
    /// error (`Unauthorized`, …), which names the sender rather than the input: an account that may
    /// not set a contact field says so through an authorisation error, and must not be told the
    /// value was wrong.
    /// </summary>
    private static bool IsMalformedValue(EnomResponseError error) =>
        error is EnomResponseError.Missing or EnomResponseError.Invalid or EnomResponseError.OutOfRange
            or EnomResponseError.TypeMismatch;
}
