// Stand-in for Enom's reseller interface: the panel transport whose clients reach the stand-in in process.
using Hostpanel.Sdk.Plugins.Provisioning;

namespace EnomStandIn;

/// <summary>An IPanelTransport whose every HttpClient is answered by one <see cref="EnomStandInHandler"/>, so
/// state lives as long as the handler does.</summary>
public sealed class EnomStandInTransport(EnomStandInHandler handler) : IPanelTransport
{
    public HttpClient CreateClient() => new(handler, disposeHandler: false);
}
