/*
 * Maps an Enom environment to the interface URL that requests are posted to. Any value other than
 * Live or Test throws rather than falling back to either server.
 */
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure.Configuration;

/// <summary>The two servers Enom publishes the reseller interface on.</summary>
internal static class EnomEndpoints
{
    public const string Live = "https://reseller.enom.com/interface.asp";
    public const string Test = "https://resellertest.enom.com/interface.asp";

    public static string For(EnomEnvironment environment) => environment switch
    {
        EnomEnvironment.Live => Live,
        EnomEnvironment.Test => Test,
        _ => throw new ArgumentOutOfRangeException(nameof(environment), environment, "Not an Enom environment."),
    };
}
