using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Application.Enums;
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>
/// The adapter-wide portfolio list is offered as a batch feed. A cursor is
/// the 1-based start-row offset as a decimal string: the first call omits
/// it, and the module asks again with the recorded offset while more remains.
/// A cursor that is not a positive offset is refused rather than restarting.
/// </summary>
internal sealed class EnomPortfolioOperations
{
    /// <summary>
    /// Offsets are 1-based, so a missing cursor starts at row 1 and "0" is refused.
    /// </summary>
    private const int FirstStart = 1;

    private readonly IEnomPortfolioApi _portfolio;

    public EnomPortfolioOperations(IEnomPortfolioApi portfolio)
    {
        _portfolio = portfolio;
    }

    public async Task<ValueResult<RegistrarDomainPage, RegistrarRefusalReason>>
        ListDomainsAsync(RegistrarDomainListContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryAccount(context.Connection, out var account))
        {
            return EnomResults.Fault<RegistrarDomainPage>(EnomTargetFault.NotConfigured);
        }

        if (!TryStart(context.Cursor, out var start))
        {
            return ValueResult<RegistrarDomainPage,
                RegistrarRefusalReason>.Refused(RegistrarRefusalReason.ValidationFailed);
        }

        if (!(await _portfolio.GetDomainsAsync(account, start, ct)).Succeeded(
            out var page, out var fault))
        {
            return EnomResults.Failure<RegistrarDomainPage>(
                fault, RegistrarRefusalReason.ValidationFailed);
        }

        // The domain's full name fills both fields of the listed domain.
        var domains = page.Domains.Select(domain => new RegistrarListedDomain(
            new RegistrarDomain(domain.Name.Full, domain.Name.Full),
            domain.ExpiresAt)).ToList();
        // A null NextStart yields a null cursor, which ends the feed. The invariant culture keeps
        // the cursor in a form that TryStart parses back, such as "101".
        return ValueResult<RegistrarDomainPage, RegistrarRefusalReason>.Done(new RegistrarDomainPage(domains,
            page.NextStart?.ToString(CultureInfo.InvariantCulture)));
    }

    private static bool TryStart(string? cursor, out int start)
    {
        if (cursor is null)
        {
            start = FirstStart;
            return true;
        }

        // NumberStyles.None rejects signs, spaces and separators such as "+5", " 5" or "1,000".
        // Values beyond int range also fail TryParse.
        return int.TryParse(cursor, NumberStyles.None,
            CultureInfo.InvariantCulture, out start) && start >= FirstStart;
    }
}
