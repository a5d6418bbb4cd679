using System;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// One entry of the account's portfolio as eNom reports it: the fully qualified name and, where
/// known, its expiry. <see cref="ExpiresAt"/> is <c>null</c> when the row carries no usable date;
/// absence is never a made-up expiry.
/// </summary>
internal sealed record EnomListedDomain(EnomDomainName Name, DateTimeOffset? ExpiresAt);
