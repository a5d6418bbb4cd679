/*
 * Whether an order finished or is still pending; an unset 0 matches neither member.
 */
namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

internal enum EnomOrderStatus
{
    Completed = 1,
    Pending = 2,
}
