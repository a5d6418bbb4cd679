using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// What the registry says about a domain's state.
/// </summary>
/// <param name="Status">Current status as the registry reports it.</param>
internal sealed record EnomRegistrationState(EnomRegistrationStatus Status);
