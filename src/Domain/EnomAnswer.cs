using System.Diagnostics.CodeAnalysis;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>Enom's answer to a call that returns nothing: it went through, or it was refused as a kind.</summary>
internal sealed class EnomAnswer
{
    private static readonly EnomAnswer Success = new(null);

    private readonly EnomFailureKind? _failure;

    private EnomAnswer(EnomFailureKind? failure) => _failure = failure;

    public static EnomAnswer Ok() => Success;

    public static EnomAnswer Failed(EnomFailureKind failure) => new(failure);

    public bool Succeeded(out EnomFailureKind failure)
    {
        failure = _failure ?? default;
        return _failure is null;
    }
}

/// <summary>Enom's answer to a call that returns a value: the value, or the kind of refusal.</summary>
internal sealed class EnomAnswer<T>
{
    private readonly T? _value;
    private readonly EnomFailureKind? _failure;

    private EnomAnswer(T? value, EnomFailureKind? failure)
    {
        _value = value;
        _failure = failure;
    }

    public static EnomAnswer<T> Ok(T value) => new(value, null);

    public static EnomAnswer<T> Failed(EnomFailureKind failure) => new(default, failure);

    public bool Succeeded([NotNullWhen(true)] out T? value, out EnomFailureKind failure)
    {
        value = _value;
        failure = _failure ?? default;
        return _failure is null;
    }

    /// <summary>The same answer over another value; a refusal passes through as it is.</summary>
    public EnomAnswer<TResult> Map<TResult>(Func<T, TResult> map) =>
        _failure is { } failure ? EnomAnswer<TResult>.Failed(failure) : EnomAnswer<TResult>.Ok(map(_value!));
}
