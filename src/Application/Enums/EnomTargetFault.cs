namespace Renrelia.Hostpanel.Plugins.Enom.Application.Enums;

/// <summary>Why a request names no account or no domain that a call can be made for.</summary>
internal enum EnomTargetFault
{
    None = 0,
    NotConfigured = 1,
    InvalidName = 2,
}
