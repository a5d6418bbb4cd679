using System;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// The portable bounds this plugin accepts, named once so a guard and its hint cannot disagree
/// about the limit.
/// </summary>
/// <remarks>
/// <para>
/// eNom's registry is stricter for individual TLDs, but it refuses an unsupported value with its
/// own response code, so the plugin does not duplicate per-TLD knowledge here that would only go
/// stale.
/// </para>
/// </remarks>
internal static class EnomLimits
{
    /// <summary>The shortest registration period eNom accepts.</summary>
    public const int MinYears = 1;

    /// <summary>The longest registration period this plugin accepts; the registry refuses beyond its own tables.</summary>
    public const int MaxYears = 10;

    /// <summary>How many name servers one delegation may list.</summary>
    public const int MaxNameservers = 12;

    /// <summary>How many host records one update may carry.</summary>
    public const int MaxHostRecords = 50;

    /// <summary>
    /// The largest page of domains one eNom list request returns.
    /// </summary>
    public const int ListPageSize = 100;

    /// <summary>
    /// How far an eNom-reported expiry may differ from the stored date before the plugin reports a
    /// sync problem, so an ordinary rounding or clock difference is not a false alarm.
    /// </summary>
    public static readonly TimeSpan ExpiryTolerance = TimeSpan.FromDays(1);

    /// <summary>
    /// The ceiling on one forwarding alias, in characters.
    /// </summary>
    public const int MaxForwardingAliasLength = 30;
}
