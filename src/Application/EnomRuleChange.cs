using Renrelia.Hostpanel.Plugins.Enom.Application.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>One change to the forwarding rules: what kind of change it is, and the whole set of rules
/// it leaves in place.</summary>
internal sealed record EnomRuleChange(EnomRuleChangeKind Kind, IReadOnlyList<EnomForwardingRule> Rules);
