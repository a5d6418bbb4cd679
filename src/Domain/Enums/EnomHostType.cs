namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

/// <summary>The DNS record types <c>GetHosts</c> hands back.</summary>
internal enum EnomHostType
{
    /// <summary>
    /// Zero is not a member, so default(EnomHostType) names no type.
    /// </summary>
    A = 1,
    Aaaa = 2,
    Cname = 3,
    Mx = 4,
    Mxe = 5,
    Txt = 6,
    Url = 7,
    Frame = 8,
}
