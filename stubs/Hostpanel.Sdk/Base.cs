// Stand-in for the control panel's plug-in SDK (Hostpanel.Sdk), which no package registry serves.
// It holds only what the Enom plug-in and the example host use.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Hostpanel.Sdk.Base;

/// <summary>The base of a registrar plug-in: its identity, its module settings and its logger.</summary>
public abstract class RegistrarProviderBase
{
    private readonly IConfiguration _configuration;

    /// <summary>The panel keeps the plug-in's id and logger; this stand-in needs only the settings.</summary>
    protected RegistrarProviderBase(string pluginId, IConfiguration configuration, ILogger logger) =>
        _configuration = configuration;

    /// <summary>The module setting saved under <paramref name="key"/>, or null when none is saved.</summary>
    protected string? GetConfig(string key) => _configuration[key];
}
