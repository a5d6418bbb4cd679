namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

/// <summary>ResponseSystems. A figure the registry sends that is not in the table is not
/// classified rather than guessed at.</summary>
internal enum EnomResponseSystem
{
    /// <summary>
    /// Unknown is 0, so an unset value reads as Unknown.
    /// </summary>
    Unknown = 0,
    Authentication = 4,
    System = 6,
    Policy = 7,
}
