/*
 * The registration stages of a name; 0 is no member, so the absent state is None, which is 1.
 */
namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

internal enum EnomRegistrationStatus
{
    None = 1,
    Processing = 2,
    Registered = 3,
    Hosted = 4,
}
