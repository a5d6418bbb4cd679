using System;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// An open order as Enom reports it: where it is in its lifecycle, and when it
/// expires, if that is known.
/// </summary>
internal sealed record EnomOrder(EnomOrderStatus Status, DateTimeOffset? ExpiresAt);
