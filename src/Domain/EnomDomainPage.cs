namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>One page of a reseller's domain listing.</summary>
/// <param name="Domains">The domains on this page.</param>
/// <param name="NextStart">The offset of the next page, or <see langword="null"/> on the last one.</param>
internal sealed record EnomDomainPage(IReadOnlyList<EnomListedDomain> Domains, int? NextStart);
