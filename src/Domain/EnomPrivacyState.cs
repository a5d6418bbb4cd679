namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// The state of identity protection on a domain: whether it is permitted,
/// whether it already exists, and whether it is switched on.
/// </summary>
/// <param name="Allowed">The registry permits it on this TLD at all.</param>
/// <param name="Exists">A protection service already exists for the domain.</param>
/// <param name="Enabled">It is currently switched on.</param>
internal sealed record EnomPrivacyState(bool Allowed, bool Exists, bool Enabled);
