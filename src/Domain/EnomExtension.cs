namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>The signal a registrar answer carries beside its value — the domain's registrar-side
/// expiry.</summary>
/// <param name="ExpiresAt">The instant the registration lapses, or <see langword="null"/> when not given.</param>
internal sealed record EnomExtension(DateTimeOffset? ExpiresAt);
