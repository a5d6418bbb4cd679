namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>One top-level domain's price, as the registrar quotes it — dollars, with no currency attached. Any figure is null where the wire carried none.</summary>
internal sealed record EnomTldPrice(string Tld, decimal? Register, decimal? Transfer, decimal? Renew)
{
    /// <summary>Whether the TLD is sold at all: at least one of its operations carries a price.</summary>
    public bool Available => Register is not null || Transfer is not null || Renew is not null;
}
