using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>One parsed Enom XML answer — the interchange inside the Infrastructure layer; clients turn it into
/// neutral domain answers.</summary>
internal sealed record EnomEnvelope(
    EnomReader Body,
    int ErrorCount,
    IReadOnlyList<int> ResponseNumbers,
    int? RrpCode,
    EnomFailureKind? Failure = null);
