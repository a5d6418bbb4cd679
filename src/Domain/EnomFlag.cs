namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// An eNom on/off switch, as the registry reports it.
/// </summary>
internal sealed record EnomFlag(bool Enabled);
