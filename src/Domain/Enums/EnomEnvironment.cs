/*
 * Names the live and test environments; numbering starts at 1, so an unset value of 0 matches
 * neither.
 */
namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

internal enum EnomEnvironment
{
    Live = 1,
    Test = 2,
}
