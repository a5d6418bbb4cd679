// Stand-in for the control panel's plug-in SDK (Hostpanel.Sdk), which no package registry serves.
namespace Hostpanel.Sdk.Plugins.Results;

/// <summary>How a plug-in answered one request.</summary>
public enum PluginOutcome
{
    Done = 1,
    AlreadyDone,
    Refused,
    NotFound,
    NotSupported,
}

/// <summary>The answer to a request that changes something and returns no value.</summary>
public sealed record OperationResult<TRefusal>(PluginOutcome Outcome, TRefusal? Refusal = null)
    where TRefusal : struct, Enum
{
    public bool Succeeded => Outcome is PluginOutcome.Done or PluginOutcome.AlreadyDone;

    public static OperationResult<TRefusal> Done() => new(PluginOutcome.Done);
    public static OperationResult<TRefusal> AlreadyDone() => new(PluginOutcome.AlreadyDone);
    public static OperationResult<TRefusal> Refused(TRefusal reason) => new(PluginOutcome.Refused, reason);
    public static OperationResult<TRefusal> NotFound() => new(PluginOutcome.NotFound);
    public static OperationResult<TRefusal> NotSupported() => new(PluginOutcome.NotSupported);
}

/// <summary>The answer to a request that returns a value.</summary>
public sealed record ValueResult<T, TRefusal>(PluginOutcome Outcome, T? Value = default, TRefusal? Refusal = null)
    where TRefusal : struct, Enum
{
    public static ValueResult<T, TRefusal> Done(T value) => new(PluginOutcome.Done, value);
    public static ValueResult<T, TRefusal> AlreadyDone(T value) => new(PluginOutcome.AlreadyDone, value);
    public static ValueResult<T, TRefusal> Refused(TRefusal reason) => new(PluginOutcome.Refused, default, reason);
    public static ValueResult<T, TRefusal> NotFound() => new(PluginOutcome.NotFound);
    public static ValueResult<T, TRefusal> NotSupported() => new(PluginOutcome.NotSupported);
}
