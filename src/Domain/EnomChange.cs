namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>Whether a call that makes a state true had to change anything to do so.</summary>
internal sealed record EnomChange(bool WasChanged)
{
    public static EnomChange Changed { get; } = new(true);

    public static EnomChange Unchanged { get; } = new(false);
}
