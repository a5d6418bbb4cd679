namespace Renrelia.Hostpanel.Plugins.Enom.Tests;

/// <summary>The refusals the jobs check before Enom is asked, and the ones Enom answers with.</summary>
public sealed class ErrorPathTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so every test starts from this
    /// fresh Panel.
    /// </summary>
    private readonly Panel _panel = new();

    /// <summary>
    /// Goes to _panel.Registrar directly rather than through _panel.RegisterAsync, so the whole
    /// ValueResult comes back and its Refusal can be asserted. A null connection falls back to
    /// Panel.Connection, and null attributes become an empty dictionary. The term defaults to one
    /// year.
    /// </summary>
    private Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> RegisterAsync(string name, int years = 1,
        RegistrarConnection? connection = null, IReadOnlyDictionary<string, string>? attributes = null,
        bool privacy = false) =>
        _panel.Registrar.RegisterAsync(new RegistrarRegisterContext
        {
            Connection = connection ?? Panel.Connection, DomainName = name, Contact = Panel.Contact, Years = years,
            WhoisPrivacy = privacy, ExtendedAttributes = attributes ?? new Dictionary<string, string>(),
        }, default);

    [Fact]
    public async Task A_name_that_does_not_parse_is_refused_before_Enom_is_asked()
    {
        // The same bad-name check gives three answers: a refusal for register and transfer, a
        // plain unavailable result for a bare TLD, and NotFound for a lookup.
        Assert.Equal(RegistrarRefusalReason.InvalidDomainName, (await RegisterAsync("no spaces.com")).Refusal);
        Assert.Equal(RegistrarRefusalReason.InvalidDomainName, (await _panel.TransferAsync("-bad.com", "x")).Refusal);
        Assert.False((await _panel.Registrar.CheckAvailabilityAsync(
            new RegistrarAvailabilityContext { Connection = Panel.Connection, DomainName = "com" }, default)).Value!.Available);
        Assert.Equal(PluginOutcome.NotFound, (await _panel.Registrar.GetContactAsync(Panel.Domain("a..com"), default)).Outcome);
    }

    [Fact]
    public async Task Missing_settings_and_a_wrong_login_read_as_not_configured()
    {
        // A missing API key and a wrong account name both read as RegistrarNotConfigured, not as
        // an authentication failure. fine-name.com is never registered, yet the refusal is not
        // NotFound, so the login check is reported before the name is looked up.
        var unsaved = await RegisterAsync("fine-name.com", connection: Panel.Connection with { ApiKey = null });
        var wrong = await _panel.Registrar.GetContactAsync(
            Panel.Domain("fine-name.com") with { Connection = Panel.Connection with { AccountName = "someone" } }, default);

        Assert.Equal(RegistrarRefusalReason.RegistrarNotConfigured, unsaved.Refusal);
        Assert.Equal(RegistrarRefusalReason.RegistrarNotConfigured, wrong.Refusal);
    }

    [Fact]
    public async Task Register_is_refused_for_what_the_name_or_the_account_cannot_take()
    {
        // The two .luxury names differ only in the term: a two-year order runs past the balance,
        // and the default one-year order is refused for its term.
        Assert.Equal(RegistrarRefusalReason.InsufficientBalance, (await RegisterAsync("costly.luxury", years: 2)).Refusal);
        Assert.Equal(RegistrarRefusalReason.UnsupportedTermYears, (await RegisterAsync("too-short.luxury")).Refusal);
        Assert.Equal(RegistrarRefusalReason.UnsupportedTermYears, (await RegisterAsync("private.io", privacy: true)).Refusal);
        // gold.com passes the syntax check, so InvalidDomainName here is the answer Enom gives,
        // not the one from the local parse.
        Assert.Equal(RegistrarRefusalReason.InvalidDomainName, (await RegisterAsync("gold.com")).Refusal);
        Assert.Equal(RegistrarRefusalReason.TldNotSupportedByRegistrar, (await RegisterAsync("nowhere.zz")).Refusal);
    }

    [Fact]
    public async Task Register_takes_extended_attributes_by_the_tld_rules()
    {
        // A us_purpose given without US_Nexus counts as an incomplete contact. US_Nexus given
        // alone is enough for the order to go through.
        var missing = await RegisterAsync("nexus-less.us", attributes: new Dictionary<string, string> { ["us_purpose"] = "P1" });
        var ordered = await RegisterAsync("with-nexus.us", attributes: new Dictionary<string, string> { ["US_Nexus"] = "c11" });

        Assert.Equal(RegistrarRefusalReason.IncompleteContact, missing.Refusal);
        Assert.Equal(PluginOutcome.Done, ordered.Outcome);
    }

    [Fact]
    public async Task Transfer_is_refused_for_a_wrong_code_or_an_unsold_tld()
    {
        Assert.Equal(RegistrarRefusalReason.TransferNotPossible, (await _panel.TransferAsync("moving-target.net", "guess")).Refusal);
        // .org is priced with an empty Transfer table (see
        // GetTldPricing_lists_each_sold_tld_in_dollars), which is why a transfer is refused even
        // though .org registrations are sold.
        Assert.Equal(RegistrarRefusalReason.TldNotSupportedByRegistrar, (await _panel.TransferAsync("big-sale.org", "x")).Refusal);
    }

    [Fact]
    public async Task Privacy_on_a_tld_that_does_not_allow_it_is_refused()
    {
        await _panel.RegisterAsync("no-privacy.io");

        // Turning privacy on for .io is refused, while turning it off reports AlreadyDone because
        // it was never on. So only the enable request is checked against the TLD.
        var privacy = await _panel.Registrar.SetWhoisPrivacyAsync(Panel.Flag("no-privacy.io", true), default);
        var off = await _panel.Registrar.SetWhoisPrivacyAsync(Panel.Flag("no-privacy.io", false), default);

        Assert.Equal(RegistrarRefusalReason.OperationRefused, privacy.Refusal);
        Assert.Equal(PluginOutcome.AlreadyDone, off.Outcome);
    }

    [Fact]
    public async Task A_name_not_held_is_not_found_across_the_operations()
    {
        Assert.Equal(PluginOutcome.NotFound, (await _panel.Registrar.GetContactAsync(Panel.Domain("not-mine.com"), default)).Outcome);
        Assert.Equal(PluginOutcome.NotFound, (await _panel.Registrar.SetAutoRenewAsync(Panel.Flag("not-mine.com", true), default)).Outcome);
        Assert.Equal(PluginOutcome.NotFound, (await _panel.Registrar.GetDnsRecordsAsync(Panel.Domain("not-mine.com"), default)).Outcome);
        // A renewal of a name that is not held fails as NotFound, the same answer the read and
        // flag operations give.
        Assert.Equal(PluginOutcome.NotFound, (await _panel.Registrar.RenewAsync(new RegistrarRenewContext
        {
            Connection = Panel.Connection, Domain = new("not-mine.com", "not-mine.com"), Years = 1,
        }, default)).Outcome);
    }

    [Fact]
    public async Task AddDnsRecord_that_Enom_refuses_is_refused()
    {
        await _panel.RegisterAsync("bad-zone.com");

        // The record goes through the local checks and is refused on Enom's answer, so the reason
        // is DnsRecordRejected and not a validation failure.
        var added = await _panel.Registrar.AddDnsRecordAsync(new()
        {
            Connection = Panel.Connection, Domain = new("bad-zone.com", "bad-zone.com"), Record = Panel.Record("www", "not-an-address"),
        }, default);

        Assert.Equal(RegistrarRefusalReason.DnsRecordRejected, added.Refusal);
    }
}
