namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

internal enum EnomNameStatus
{
    /// <summary>
    /// Zero is unused, so an unset status matches none of these.
    /// </summary>
    Available = 1,
    Registered = 2,
    /// <summary>The name cannot be registered through this account.</summary>
    NotOffered = 3,
}
