/*
 * The two upgrades IEnomServiceApi enables or disables by value; 0 names neither.
 */
namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

internal enum EnomService
{
    WhoisPrivacy = 1,
    EmailForwarding = 2,
}
