namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>An attribute the registrar takes alongside a domain purchase.</summary>
/// <param name="Name">The attribute name exactly as the registrar lists it; callers look it up
/// case-insensitively, since registries differ in case.</param>
/// <param name="Required">Whether a purchase must supply the attribute.</param>
/// <param name="Options">The accepted values; empty when the attribute takes free text.</param>
internal sealed record EnomExtendedAttribute(
    string Name,
    bool Required,
    IReadOnlyList<string> Options);
