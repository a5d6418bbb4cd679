namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>Mask a numeric Enom error code as the literal string "***".
/// Every user-facing or logged string carries the mask rather than the raw number.</summary>
internal static class EnomMask
{
    /// <summary>
    /// Fixed text, so masked output never reveals the code's digit count.
    /// </summary>
    public const string Text = "***";
}
