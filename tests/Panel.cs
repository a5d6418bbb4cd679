using EnomStandIn;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging.Abstractions;
using Renrelia.Hostpanel.Plugins.Enom.Application;

namespace Renrelia.Hostpanel.Plugins.Enom.Tests;

/// <summary>Plays the panel: builds EnomRegistrar through its public constructor over the Enom stand-in.</summary>
internal sealed class Panel
{
    public static readonly RegistrarConnection Connection = new(EnomStandInSeed.Uid, EnomStandInSeed.Password, null, null, true);

    /// <summary>
    /// Mapper tests derive their variants from this contact with with-expressions; its phone is
    /// expected to come out as +44.2071234567.
    /// </summary>
    public static readonly RegistrarContact Contact = new("Ada", "Lovelace", null, "ada@example.org", "+44 20 7123 4567",
        "1 Main Street", null, "London", "", "SW1A 1AA", "gb");

    public Panel(IDictionary<string, string?>? settings = null)
    {
        // With no settings, an empty in-memory source still builds a configuration, so the
        // registrar finds every key absent.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings ?? new Dictionary<string, string?>()).Build();
        // Enom is non-null here because auto-property initializers run before the constructor
        // body.
        Registrar = new EnomRegistrar(new EnomStandInTransport(Enom), configuration, NullLogger<EnomRegistrar>.Instance);
    }

    public EnomStandInHandler Enom { get; } = new(TextWriter.Null);

    public EnomRegistrar Registrar { get; }

    public static RegistrarDomainContext Domain(string name) => new() { Connection = Connection, Domain = new(name, name) };

    public static RegistrarFlagContext Flag(string name, bool enabled) =>
        new() { Connection = Connection, Domain = new(name, name), Enabled = enabled };

    public static RegistrarDnsRecord Record(string host, string value) =>
        new(null, RegistrarDnsRecordType.A, host, value, 0, null);

    public async Task<RegistrarOrder> RegisterAsync(string name, bool autoRenew = false, int years = 1)
    {
        var result = await Registrar.RegisterAsync(new RegistrarRegisterContext
        {
            Connection = Connection, DomainName = name, Contact = Contact, Years = years, AutoRenew = autoRenew,
        }, default);
        // Fails the test at once unless registration finished, so callers can use Value without
        // checking it.
        Assert.Equal(PluginOutcome.Done, result.Outcome);
        return result.Value!;
    }

    /// <summary>
    /// Unlike RegisterAsync, this returns the result unchecked so that tests can assert refusals.
    /// </summary>
    public Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> TransferAsync(string name, string code) =>
        Registrar.TransferAsync(new RegistrarTransferContext
        {
            Connection = Connection, DomainName = name, AuthorizationCode = code, Contact = Contact,
        }, default);
}
