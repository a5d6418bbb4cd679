using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>What a check says of one name: its status, whether WHOIS privacy may be bought with it, and the
/// registration terms its registry takes.</summary>
internal sealed record EnomAvailability(EnomNameStatus Status, bool AllowsWhoisPrivacy, int MinYears, int MaxYears);
