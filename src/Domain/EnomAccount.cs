using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>The reseller account a call is made for: its login, its API token and the Enom environment it lives in.</summary>
internal sealed record EnomAccount(string Uid, string Token, EnomEnvironment Environment);
