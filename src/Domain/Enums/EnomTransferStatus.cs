namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

/// <summary>The states a transfer order carries the name through.</summary>
internal enum EnomTransferStatus
{
    /// <summary>
    /// New is 0, so an unset status reads as New. The values run 0–7 without gaps.
    /// </summary>
    New = 0,
    AuthorizationSucceeded = 1,
    AuthorizationFailed = 2,
    Processing = 3,
    Queued = 4,
    ReadyForBilling = 5,
    Complete = 6,
    Canceled = 7,
}
