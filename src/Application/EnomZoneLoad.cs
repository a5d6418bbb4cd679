using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>What loading a zone's host records found: the records, a name that is not on Enom's DNS, or a
/// refusal.</summary>
internal sealed class EnomZoneLoad
{
    private readonly EnomFailureKind? _failure;

    private EnomZoneLoad(IReadOnlyList<EnomHostRecord>? records, EnomFailureKind? failure)
    {
        Records = records;
        _failure = failure;
    }

    /// <summary>The zone's records, or null when none could be loaded.</summary>
    public IReadOnlyList<EnomHostRecord>? Records { get; }

    public static EnomZoneLoad Loaded(IReadOnlyList<EnomHostRecord> records) => new(records, null);

    public static EnomZoneLoad NotHosted() => new(null, null);

    public static EnomZoneLoad Failed(EnomFailureKind failure) => new(null, failure);

    /// <summary>A zone that did not load, as a value answer: a refusal through EnomResults, or NotSupported for a
    /// name on other DNS.</summary>
    public ValueResult<T, RegistrarRefusalReason> ToValue<T>() where T : class =>
        _failure is { } failure
            ? EnomResults.Failure<T>(failure, RegistrarRefusalReason.RequestedOperationNotSupported)
            : ValueResult<T, RegistrarRefusalReason>.NotSupported();

    /// <summary>The same answer for a request that returns no value.</summary>
    public OperationResult<RegistrarRefusalReason> ToAction() =>
        _failure is { } failure
            ? EnomResults.Failure(failure, RegistrarRefusalReason.RequestedOperationNotSupported)
            : OperationResult<RegistrarRefusalReason>.NotSupported();
}
