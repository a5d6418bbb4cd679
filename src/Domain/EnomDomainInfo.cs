namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>The registrar's view of one domain's provisioning state.</summary>
/// <param name="ExpiresAt">The instant the registration lapses.</param>
internal sealed record EnomDomainInfo(DateTimeOffset ExpiresAt);
