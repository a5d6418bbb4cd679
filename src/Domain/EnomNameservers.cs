using System.Collections.Generic;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>
/// The nameservers belonging to a domain. Enom either hosts them itself (no
/// servers to submit) or the customer brings their own (which must be submitted
/// explicitly).
/// </summary>
internal sealed record EnomNameservers(bool UsesEnomDns, IReadOnlyList<string> Servers);
