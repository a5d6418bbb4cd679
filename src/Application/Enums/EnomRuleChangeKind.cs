namespace Renrelia.Hostpanel.Plugins.Enom.Application.Enums;

/// <summary>
/// Starts at 1, so default(EnomRuleChangeKind) names no change.
/// </summary>
internal enum EnomRuleChangeKind
{
    Write = 1,
    AlreadyApplied = 2,
    NotFound = 3,
    Refuse = 4,
}
