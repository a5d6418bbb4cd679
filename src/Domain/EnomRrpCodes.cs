/*
 * Gives names to the numeric values of a reply's RRPCode tag, so that code reading a reply
 * compares against named constants rather than bare numbers.
 */
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>Names the values of a reply's <c>RRPCode</c> outcome tag.</summary>
internal static class EnomRrpCodes
{
    /// <summary>
    /// 200 marks a command that went through; 210 and 211 are the two answers an availability check
    /// can give.
    /// </summary>
    public const int Success = 200;
    public const int NameAvailable = 210;
    public const int NameNotAvailable = 211;
    /// <summary>
    /// 420 and 421 are server-side errors; only 421 is named as one to retry.
    /// </summary>
    public const int ServerErrorClosing = 420;
    public const int ServerErrorRetry = 421;
    /// <summary>
    /// From 520 on, the codes name refusals tied to the session, the credentials, or the domain's
    /// own state.
    /// </summary>
    public const int SessionTimeout = 520;
    public const int TooManySessions = 521;
    public const int AuthenticationFailed = 530;
    public const int AuthorizationFailed = 531;
    public const int AlreadyFlaggedForTransfer = 536;
    public const int NotUnique = 540;
    public const int EntityOnHold = 544;
    public const int CreditLimitExceeded = 546;
    public const int NotUpForRenewal = 548;
    public const int CommandFailed = 549;
    public const int ParentStatusForbids = 551;
    public const int DomainStatusForbids = 552;
    public const int DomainPendingTransfer = 553;
    public const int AlreadyRegistered = 554;
    public const int AlreadyRenewed = 555;
    /// <summary>
    /// 880 stands apart from every other range here.
    /// </summary>
    public const int ProxyUnavailable = 880;
}
