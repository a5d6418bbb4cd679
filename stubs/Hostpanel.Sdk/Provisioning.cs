// Stand-in for the control panel's plug-in SDK (Hostpanel.Sdk), which no package registry serves.
namespace Hostpanel.Sdk.Plugins.Provisioning;

/// <summary>The panel's outbound HTTP: every client a plug-in uses comes from here.</summary>
public interface IPanelTransport
{
    HttpClient CreateClient();
}

public enum PanelConnectionOutcome
{
    Connected = 1,
    NotConfigured,
    AuthenticationFailed,
    Unreachable,
}

/// <summary>What a check of the saved account against the provider found.</summary>
public sealed record PanelConnectionTestResult(PanelConnectionOutcome Outcome, string? Detail, int? DomainCount)
{
    public static PanelConnectionTestResult Connected(string? detail, int? domainCount) =>
        new(PanelConnectionOutcome.Connected, detail, domainCount);

    public static PanelConnectionTestResult Failed(PanelConnectionOutcome outcome) => new(outcome, null, null);
}
