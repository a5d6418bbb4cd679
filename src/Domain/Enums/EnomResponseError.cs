/*
 * Maps the registry's numeric error figures to names. The figures 9 to 12, 17, 19, 22 and 23 have
 * no member, so casting one of them yields an unnamed value.
 */
namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

/// <summary>RrpResponseErrors.</summary>
internal enum EnomResponseError
{
    Missing = 1,
    Duplicate = 2,
    OutOfRange = 3,
    Invalid = 4,
    TypeMismatch = 5,
    PolicyViolation = 6,
    ConnectionFailed = 7,
    FailedToRetrieve = 8,
    Unauthorized = 13,
    Declined = 14,
    NotAvailable = 15,
    NotFound = 16,
    Maintenance = 18,
    FailedToSend = 20,
    FailedToProcess = 21,
    InsufficientBalance = 24,
}
