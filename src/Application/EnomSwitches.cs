using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>One pass of a domain switch — read what Enom has first, so a change that is already the
/// case is not made twice and the answer says so.</summary>
internal static class EnomSwitches
{
    public static async Task<OperationResult<RegistrarRefusalReason>> ApplyAsync(
        Func<Task<EnomAnswer<EnomFlag>>> read,
        Func<Task<EnomAnswer>> write,
        bool wanted)
    {
        // A failed read stops the pass before any write, so nothing is changed without knowing the
        // current state.
        if (!(await read()).Succeeded(out var flag, out var failure))
            return EnomResults.Failure(failure, RegistrarRefusalReason.NotRecognised);

        // Already as wanted: answer AlreadyDone and skip the write.
        if (flag.Enabled == wanted)
            return OperationResult<RegistrarRefusalReason>.AlreadyDone();

        return (await write()).Succeeded(out var writeFailure)
            ? OperationResult<RegistrarRefusalReason>.Done()
            : EnomResults.Failure(writeFailure, RegistrarRefusalReason.NotRecognised);
    }
}
