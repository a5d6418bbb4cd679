/*
 * Maps the outcome of a panel connection check, plus whether test mode is on, to a health level
 * and one of the fixed operator messages defined here.
 */
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Lifecycle;
using Hostpanel.Sdk.Plugins.Provisioning;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>Turns a connection check into the report an operator reads. Only the plugin says what a
/// green status means, so only this class writes these words.</summary>
internal static class EnomStatusReports
{
    /// <summary>
    /// A working connection in test mode is reported as Degraded rather than Ok, because nothing
    /// sold there is really registered.
    /// </summary>
    public const string TestEnvironment = "Connected to the Enom test environment, where nothing is really registered. Switch test mode off to sell domains.";

    public const string Live = "Connected to the live Enom account.";
    public const string NotConfigured = "The account id or the API token is not saved.";
    public const string AuthenticationFailed = "Enom refused the account id or the API token.";
    public const string Unreachable = "Enom could not be reached, or the address of this panel is not in the account's list of allowed IP addresses.";

    /// <summary>
    /// Any outcome not listed by name falls to Failing with the Unreachable text; for example,
    /// Connected with testMode false gives Ok and Live.
    /// </summary>
    public static PluginStatusReport From(PanelConnectionTestResult test, bool testMode) => test.Outcome switch
    {
        PanelConnectionOutcome.Connected
            => testMode
                ? new PluginStatusReport(PluginHealth.Degraded, TestEnvironment)
                : new PluginStatusReport(PluginHealth.Ok, Live),
        PanelConnectionOutcome.NotConfigured
            => new PluginStatusReport(PluginHealth.Failing, NotConfigured),
        PanelConnectionOutcome.AuthenticationFailed
            => new PluginStatusReport(PluginHealth.Failing, AuthenticationFailed),
        _ => new PluginStatusReport(PluginHealth.Failing, Unreachable),
    };
}
