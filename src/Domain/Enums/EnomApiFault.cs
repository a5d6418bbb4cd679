namespace Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

/// <summary>Why an Enom call produced no answer — kept apart from the outcome the registry
/// refused us with, so a lock that was refused is never mistaken for one that could not be asked.</summary>
internal enum EnomApiFault
{
    /// <summary>
    /// Values start at 1, so a default-initialised field matches no fault rather than Transport.
    /// </summary>
    Transport = 1,
    Timeout = 2,
    HttpStatus = 3,
    Malformed = 4,
    Incomplete = 5,
    Transient = 6,
    Unclassified = 7,
    UnknownValue = 8,
    FollowUpRefused = 9,
    RateLimited = 10,
    ServerError = 11,
    RedirectedAway = 12,
    TooLarge = 13,
}
