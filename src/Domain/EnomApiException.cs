using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>An Enom call that produced no usable answer, or a refusal that could not be named.</summary>
internal sealed class EnomApiException(
    EnomApiFault fault,
    EnomCommand command,
    int? httpStatus = null,
    IReadOnlyList<int>? responseNumbers = null,
    EnomFailureKind? failure = null)
    : Exception($"Enom {command} failed: {fault}.")
{
    public EnomApiFault Fault { get; } = fault;

    public EnomCommand Command { get; } = command;

    public int? HttpStatus { get; } = httpStatus;

    public IReadOnlyList<int> ResponseNumbers { get; } = responseNumbers ?? [];

    /// <summary>The kind of refusal, where one was named.</summary>
    public EnomFailureKind? Failure { get; } = failure;
}
