using System.Collections.Generic;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// The eNom email forwarding configuration for a domain, as the registry reports it: whether
/// forwarding is enabled, and the forwarding rules.
/// </summary>
internal sealed record EnomForwarding(bool Enabled, IReadOnlyList<EnomForwardingRule> Rules);
