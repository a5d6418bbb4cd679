// Stand-in for the control panel's plug-in SDK (Hostpanel.Sdk), which no package registry serves.
namespace Hostpanel.Sdk.Plugins.Lifecycle;

public enum PluginHealth
{
    Ok = 1,
    Degraded,
    Failing,
}

public sealed record PluginStatusReport(PluginHealth Health, string Message);

/// <summary>A plug-in that reports its own health to the panel.</summary>
public interface IPluginStatus
{
    Task<PluginStatusReport> GetStatusAsync(CancellationToken ct);
}
