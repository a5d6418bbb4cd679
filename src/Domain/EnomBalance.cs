namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>The account reading a balance call returns: how many names the account holds.</summary>
internal sealed record EnomBalance(int DomainCount);
