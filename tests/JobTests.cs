using EnomStandIn;
using Hostpanel.Sdk.Plugins.Lifecycle;
using Hostpanel.Sdk.Plugins.Provisioning;
using Renrelia.Hostpanel.Plugins.Enom.Application;

namespace Renrelia.Hostpanel.Plugins.Enom.Tests;

/// <summary>One test a job of EnomRegistrar, as the panel calls it, against the Enom stand-in.</summary>
public sealed class JobTests
{
    /// <summary>
    /// These are immutable records, so sharing them as statics across tests is harmless. The state
    /// that changes lives in _panel, which is created for each test.
    /// </summary>
    private static readonly RegistrarDomain Zone = new("zone-work.com", "zone-work.com");
    private static readonly RegistrarDnsRecord Www = Panel.Record("www", "192.0.2.10");
    private static readonly RegistrarDomain Mail = new("mail-forward.com", "mail-forward.com");
    private readonly Panel _panel = new();

    /// <summary>
    /// Every forwarding rule targets Mail with the default connection, so a test only varies the
    /// source and the destination.
    /// </summary>
    private static RegistrarEmailForwardingRuleContext Rule(string source, string destination) =>
        new() { Connection = Panel.Connection, Domain = Mail, Rule = new(source, destination) };

    /// <summary>
    /// Returns only the outcome, which is all the forwarding tests compare.
    /// </summary>
    private async Task<PluginOutcome> ForwardAsync(string source, string destination) =>
        (await _panel.Registrar.AddEmailForwardingRuleAsync(Rule(source, destination), default)).Outcome;

    [Fact]
    public async Task CheckAvailability_tells_a_free_name_from_a_taken_one()
    {
        var free = await _panel.Registrar.CheckAvailabilityAsync(
            new RegistrarAvailabilityContext { Connection = Panel.Connection, DomainName = "brand-new.com" }, default);
        var taken = await _panel.Registrar.CheckAvailabilityAsync(
            new RegistrarAvailabilityContext { Connection = Panel.Connection, DomainName = "elsewhere-example.com" }, default);

        Assert.True(free.Value!.Available);
        Assert.False(taken.Value!.Available);
        Assert.Equal(RegistrarAvailabilityReason.Registered, taken.Value.Reason);
    }

    [Fact]
    public async Task Register_orders_the_name_and_keeps_its_registrant()
    {
        var order = await _panel.RegisterAsync("fresh-start.com", years: 2);
        var contact = await _panel.Registrar.GetContactAsync(Panel.Domain("fresh-start.com"), default);
        var again = await _panel.Registrar.RegisterAsync(new RegistrarRegisterContext
        {
            Connection = Panel.Connection, DomainName = "fresh-start.com", Contact = Panel.Contact,
        }, default);

        Assert.False(order.Pending);
        // The window of one day on either side allows for the clock moving on and for day rounding
        // between the order and this check.
        Assert.InRange(order.ExpiresAt!.Value, DateTimeOffset.UtcNow.AddYears(2).AddDays(-1), DateTimeOffset.UtcNow.AddYears(2).AddDays(1));
        Assert.Equal("Lovelace", contact.Value!.LastName);
        // Registering a name the account already holds is not refused; it reports AlreadyDone.
        Assert.Equal(PluginOutcome.AlreadyDone, again.Outcome);

        var privately = new RegistrarRegisterContext
        {
            Connection = Panel.Connection, DomainName = "quiet-later.xyz", Contact = Panel.Contact, WhoisPrivacy = true,
        };
        // A private .xyz order starts queued. The test expects the third identical call to find it
        // held and no longer pending. The call in between is what lets the queued order move
        // forward, so removing it changes the result.
        var queued = await _panel.Registrar.RegisterAsync(privately, default);
        await _panel.Registrar.RegisterAsync(privately, default);
        var held = await _panel.Registrar.RegisterAsync(privately, default);
        var privacy = await _panel.Registrar.SetWhoisPrivacyAsync(Panel.Flag("quiet-later.xyz", true), default);

        Assert.True(queued.Value!.Pending);
        Assert.Equal((PluginOutcome.AlreadyDone, false), (held.Outcome, held.Value!.Pending));
        // Privacy asked for at registration is already on, so enabling it afterwards has nothing
        // left to do.
        Assert.Equal(PluginOutcome.AlreadyDone, privacy.Outcome);
    }

    [Fact]
    public async Task Transfer_orders_the_name_in_and_it_becomes_active()
    {
        var ordered = await _panel.TransferAsync("elsewhere-example.com", "EPP-7Q2M-44XK");
        // The second transfer of moving-target.net with the same code reports AlreadyDone and is
        // still pending. So a retry is recognised as the open order, not placed again.
        await _panel.TransferAsync("moving-target.net", "NET-AUTH-0031");
        var retried = await _panel.TransferAsync("moving-target.net", "NET-AUTH-0031");
        // These three checks are one sequence: the first still sees the transfer processing, the
        // second sees it complete, and the third sees it held with an expiry. Reordering or
        // dropping one breaks the asserts below.
        var processing = await _panel.Registrar.CheckDomainActiveAsync(Panel.Domain("elsewhere-example.com"), default);
        var complete = await _panel.Registrar.CheckDomainActiveAsync(Panel.Domain("elsewhere-example.com"), default);
        var held = await _panel.Registrar.CheckDomainActiveAsync(Panel.Domain("elsewhere-example.com"), default);

        Assert.Equal(PluginOutcome.Done, ordered.Outcome);
        Assert.True(ordered.Value!.Pending);
        Assert.Equal((PluginOutcome.AlreadyDone, true), (retried.Outcome, retried.Value!.Pending));
        Assert.True(processing.Value!.Pending);
        Assert.False(complete.Value!.Pending);
        Assert.NotNull(held.Value!.ExpiresAt);
    }

    [Fact]
    public async Task Renew_moves_the_expiry_by_the_years_asked()
    {
        var order = await _panel.RegisterAsync("keep-going.net");
        var context = new RegistrarRenewContext
        {
            Connection = Panel.Connection, Domain = new("keep-going.net", "keep-going.net"), Years = 2,
            CurrentExpiresAt = order.ExpiresAt,
        };

        var renewed = await _panel.Registrar.RenewAsync(context, default);
        // The context still carries the expiry from before the renewal. The test expects the
        // repeat to report AlreadyDone with the already moved expiry, not to add two more years.
        // For example, an expiry of E becomes E plus 2 years after the first call and stays there
        // after the second.
        var again = await _panel.Registrar.RenewAsync(context, default);

        Assert.Equal(order.ExpiresAt!.Value.AddYears(2), renewed.Value!.ExpiresAt);
        Assert.Equal((PluginOutcome.AlreadyDone, renewed.Value.ExpiresAt), (again.Outcome, again.Value!.ExpiresAt));
    }

    [Fact]
    public async Task CheckDomainActive_sees_a_queued_registration_pending_then_active()
    {
        var order = await _panel.RegisterAsync("later-on.xyz");
        // The same queued-then-active order as at 306, but driven by status checks instead of
        // repeated orders: the first check sees pending and the second sees active.
        var pending = await _panel.Registrar.CheckDomainActiveAsync(Panel.Domain("later-on.xyz"), default);
        var active = await _panel.Registrar.CheckDomainActiveAsync(Panel.Domain("later-on.xyz"), default);
        var unknown = await _panel.Registrar.CheckDomainActiveAsync(Panel.Domain("never-heard.com"), default);

        Assert.True(order.Pending);
        Assert.True(pending.Value!.Pending);
        Assert.False(active.Value!.Pending);
        Assert.Equal(PluginOutcome.NotFound, unknown.Outcome);
    }

    [Fact]
    public async Task CancelTransfer_cancels_the_open_order()
    {
        await _panel.TransferAsync("moving-target.net", "NET-AUTH-0031");

        // Cancelling again reports AlreadyDone. After the cancel, an activity check refuses with
        // TransferNotPossible instead of reporting the name pending.
        var cancelled = await _panel.Registrar.CancelTransferAsync(Panel.Domain("moving-target.net"), default);
        var again = await _panel.Registrar.CancelTransferAsync(Panel.Domain("moving-target.net"), default);
        var active = await _panel.Registrar.CheckDomainActiveAsync(Panel.Domain("moving-target.net"), default);

        Assert.Equal(PluginOutcome.Done, cancelled.Outcome);
        Assert.Equal(PluginOutcome.AlreadyDone, again.Outcome);
        Assert.Equal(RegistrarRefusalReason.TransferNotPossible, active.Refusal);

        await _panel.TransferAsync("elsewhere-example.com", "EPP-7Q2M-44XK");
        // Two checks take the transfer to complete, as at 322. After that the order can no longer
        // be cancelled, and the cancel is refused with TransferNotPossible.
        await _panel.Registrar.CheckDomainActiveAsync(Panel.Domain("elsewhere-example.com"), default);
        await _panel.Registrar.CheckDomainActiveAsync(Panel.Domain("elsewhere-example.com"), default);
        var through = await _panel.Registrar.CancelTransferAsync(Panel.Domain("elsewhere-example.com"), default);

        Assert.Equal(RegistrarRefusalReason.TransferNotPossible, through.Refusal);
    }

    [Fact]
    public async Task InitiateOutgoingTransfer_unlocks_the_name_and_mails_the_code()
    {
        await _panel.RegisterAsync("leaving-soon.com");

        var released = await _panel.Registrar.InitiateOutgoingTransferAsync(Panel.Domain("leaving-soon.com"), default);
        var unlock = await _panel.Registrar.SetRegistrarLockAsync(Panel.Flag("leaving-soon.com", false), default);

        Assert.Equal(PluginOutcome.Done, released.Outcome);
        Assert.Equal(PluginOutcome.AlreadyDone, unlock.Outcome);
        Assert.Contains(_panel.Enom.Outbox, line => line.Contains("leaving-soon.com"));
    }

    [Fact]
    public async Task GetEppCode_is_not_supported()
    {
        // The name is never registered, yet the answer is NotSupported rather than NotFound, so
        // this answer comes before any lookup of the name.
        var code = await _panel.Registrar.GetEppCodeAsync(Panel.Domain("anything.com"), default);

        Assert.Equal(PluginOutcome.NotSupported, code.Outcome);
    }

    [Fact]
    public async Task SetNameservers_delegates_the_name()
    {
        await _panel.RegisterAsync("delegated.com");
        var context = new RegistrarNameserversContext
        {
            Connection = Panel.Connection, Domain = new("delegated.com", "delegated.com"),
            Nameservers = ["ns1.example.net", "ns2.example.net"],
        };

        Assert.Equal(PluginOutcome.Done, (await _panel.Registrar.SetNameserversAsync(context, default)).Outcome);
        Assert.Equal(PluginOutcome.AlreadyDone, (await _panel.Registrar.SetNameserversAsync(context, default)).Outcome);
        // Once the name is delegated to outside nameservers, the zone and email forwarding jobs
        // both report NotSupported, because both rely on the name staying on Enom's DNS.
        Assert.Equal(PluginOutcome.NotSupported,
            (await _panel.Registrar.GetDnsRecordsAsync(Panel.Domain("delegated.com"), default)).Outcome);
        Assert.Equal(PluginOutcome.NotSupported,
            (await _panel.Registrar.SetEmailForwardingAsync(Panel.Flag("delegated.com", true), default)).Outcome);
    }

    [Fact]
    public async Task SetAutoRenew_switches_it_once()
    {
        await _panel.RegisterAsync("renew-me.com");

        Assert.Equal(PluginOutcome.Done, (await _panel.Registrar.SetAutoRenewAsync(Panel.Flag("renew-me.com", true), default)).Outcome);
        Assert.Equal(PluginOutcome.AlreadyDone, (await _panel.Registrar.SetAutoRenewAsync(Panel.Flag("renew-me.com", true), default)).Outcome);
    }

    [Fact]
    public async Task SetWhoisPrivacy_buys_then_switches_it()
    {
        await _panel.RegisterAsync("quiet-owner.com");

        Assert.Equal(PluginOutcome.Done, (await _panel.Registrar.SetWhoisPrivacyAsync(Panel.Flag("quiet-owner.com", true), default)).Outcome);
        Assert.Equal(PluginOutcome.AlreadyDone, (await _panel.Registrar.SetWhoisPrivacyAsync(Panel.Flag("quiet-owner.com", true), default)).Outcome);
        Assert.Equal(PluginOutcome.Done, (await _panel.Registrar.SetWhoisPrivacyAsync(Panel.Flag("quiet-owner.com", false), default)).Outcome);
        // Turning privacy back on after switching it off reports Done, not AlreadyDone. The test
        // name calls the first enable a purchase and this one a switch.
        Assert.Equal(PluginOutcome.Done, (await _panel.Registrar.SetWhoisPrivacyAsync(Panel.Flag("quiet-owner.com", true), default)).Outcome);
    }

    [Fact]
    public async Task SetRegistrarLock_releases_a_locked_name()
    {
        await _panel.RegisterAsync("locked-up.com");

        // A newly registered name is already locked, so locking it reports AlreadyDone and only
        // the unlock does anything.
        Assert.Equal(PluginOutcome.AlreadyDone, (await _panel.Registrar.SetRegistrarLockAsync(Panel.Flag("locked-up.com", true), default)).Outcome);
        Assert.Equal(PluginOutcome.Done, (await _panel.Registrar.SetRegistrarLockAsync(Panel.Flag("locked-up.com", false), default)).Outcome);
        Assert.Equal(PluginOutcome.AlreadyDone, (await _panel.Registrar.SetRegistrarLockAsync(Panel.Flag("locked-up.com", false), default)).Outcome);
    }

    [Fact]
    public async Task GetContact_reads_the_registrant_back()
    {
        await _panel.RegisterAsync("who-owns.com");

        var contact = await _panel.Registrar.GetContactAsync(Panel.Domain("who-owns.com"), default);

        // Fields left empty come back in two forms: Organization and Address2 as null, and State
        // as an empty string. The record equality compares them exactly.
        Assert.Equal(new RegistrarContact("Ada", "Lovelace", null, "ada@example.org", "+44.2071234567", "1 Main Street",
            null, "London", "", "SW1A 1AA", "GB"), contact.Value);
    }

    [Fact]
    public async Task SetContact_replaces_the_registrant()
    {
        await _panel.RegisterAsync("moved-owner.com");
        var context = new RegistrarContactContext
        {
            Connection = Panel.Connection, Domain = new("moved-owner.com", "moved-owner.com"),
            Contact = Panel.Contact with { City = "Manchester", PostalCode = "M1 1AA" },
        };

        var set = await _panel.Registrar.SetContactAsync(context, default);
        // Sending the same registrant again reports AlreadyDone, so the new details are compared
        // with the ones already held before anything is written.
        var again = await _panel.Registrar.SetContactAsync(context, default);
        var read = await _panel.Registrar.GetContactAsync(Panel.Domain("moved-owner.com"), default);

        Assert.Equal(PluginOutcome.Done, set.Outcome);
        Assert.Equal(PluginOutcome.AlreadyDone, again.Outcome);
        Assert.Equal("Manchester", read.Value!.City);
    }

    [Fact]
    public async Task GetDnsRecords_lists_the_zone_of_a_name_on_Enom_dns()
    {
        await _panel.RegisterAsync("zone-work.com");
        // A TTL of 0 and a priority of 10 are sent as given.
        var mx = new RegistrarDnsRecord(null, RegistrarDnsRecordType.Mx, "@", "mail.example.net", 0, 10);
        await _panel.Registrar.AddDnsRecordAsync(new() { Connection = Panel.Connection, Domain = Zone, Record = mx }, default);

        var listed = await _panel.Registrar.GetDnsRecordsAsync(Panel.Domain("zone-work.com"), default);

        // The MX target is read back fully qualified, with a trailing dot. TTL and priority come
        // back unchanged, so only Value differs from what was added.
        Assert.Equal([mx with { Value = "mail.example.net." }], listed.Value!);
    }

    [Fact]
    public async Task AddDnsRecord_adds_it_once()
    {
        await _panel.RegisterAsync("zone-work.com");
        RegistrarDnsRecordContext context = new() { Connection = Panel.Connection, Domain = Zone, Record = Www };

        var added = await _panel.Registrar.AddDnsRecordAsync(context, default);
        // The host is compared without regard to case, so WWW matches the www record already
        // added. The listing afterwards holds only the original record.
        var again = await _panel.Registrar.AddDnsRecordAsync(context with { Record = Www with { Host = "WWW" } }, default);
        var listed = await _panel.Registrar.GetDnsRecordsAsync(Panel.Domain("zone-work.com"), default);

        Assert.Equal((PluginOutcome.Done, PluginOutcome.AlreadyDone), (added.Outcome, again.Outcome));
        Assert.Equal([Www], listed.Value!);
    }

    [Fact]
    public async Task UpdateDnsRecord_replaces_the_record()
    {
        await _panel.RegisterAsync("zone-work.com");
        await _panel.Registrar.AddDnsRecordAsync(new() { Connection = Panel.Connection, Domain = Zone, Record = Www }, default);
        var moved = Panel.Record("www", "192.0.2.20");

        var updated = await _panel.Registrar.UpdateDnsRecordAsync(
            new() { Connection = Panel.Connection, Domain = Zone, Current = Www with { Host = "WWW" }, Updated = moved }, default);
        var listed = await _panel.Registrar.GetDnsRecordsAsync(Panel.Domain("zone-work.com"), default);

        Assert.Equal(PluginOutcome.Done, updated.Outcome);
        Assert.Equal([moved], listed.Value!);
    }

    [Fact]
    public async Task DeleteDnsRecord_removes_the_record()
    {
        await _panel.RegisterAsync("zone-work.com");
        // The removal names the host in upper case, as in the update test. A second delete of the
        // now-missing record reports AlreadyDone, not NotFound.
        RegistrarDnsRecordRemovalContext context = new() { Connection = Panel.Connection, Domain = Zone, Record = Www with { Host = "WWW" } };
        await _panel.Registrar.AddDnsRecordAsync(new() { Connection = Panel.Connection, Domain = Zone, Record = Www }, default);

        var deleted = await _panel.Registrar.DeleteDnsRecordAsync(context, default);
        var again = await _panel.Registrar.DeleteDnsRecordAsync(context, default);
        var listed = await _panel.Registrar.GetDnsRecordsAsync(Panel.Domain("zone-work.com"), default);

        Assert.Equal((PluginOutcome.Done, PluginOutcome.AlreadyDone), (deleted.Outcome, again.Outcome));
        Assert.Empty(listed.Value!);
    }

    [Fact]
    public async Task GetTldPricing_lists_each_sold_tld_in_dollars()
    {
        var prices = await _panel.Registrar.GetTldPricingAsync(new() { Connection = Panel.Connection }, default);

        var com = Assert.Single(prices.Value!, price => price.Tld == "com");
        var org = Assert.Single(prices.Value!, price => price.Tld == "org");
        Assert.Equal("USD", com.Currency);
        // Register is keyed by term in years, so [1] is the one-year price. .org has an empty
        // Transfer table, which matches the transfer refusal in ErrorPathTests.
        Assert.Equal(8.99m, com.Register[1]);
        Assert.Empty(org.Transfer);
    }

    [Fact]
    public async Task ListDomains_gives_one_page_and_refuses_a_bad_cursor()
    {
        var first = await _panel.RegisterAsync("first-name.com");
        await _panel.RegisterAsync("second-name.net");

        var page = await _panel.Registrar.ListDomainsAsync(new() { Connection = Panel.Connection }, default);
        // "0" is not a cursor the job accepts and is refused as ValidationFailed. When all names
        // fit on one page, NextCursor is null.
        var badCursor = await _panel.Registrar.ListDomainsAsync(new() { Connection = Panel.Connection, Cursor = "0" }, default);

        Assert.Equal(["first-name.com", "second-name.net"], page.Value!.Domains.Select(domain => domain.Domain.Name));
        // The listed expiry is the same value the registration returned, so the list and the order
        // agree on it.
        Assert.Equal(first.ExpiresAt, page.Value.Domains[0].ExpiresAt);
        Assert.Null(page.Value.NextCursor);
        Assert.Equal(RegistrarRefusalReason.ValidationFailed, badCursor.Refusal);
    }

    [Fact]
    public async Task TestConnection_counts_the_names_and_names_a_wrong_login()
    {
        await _panel.RegisterAsync("counted.com");

        // The count of 1 is the single name this test registered on a fresh Panel.
        var connected = await _panel.Registrar.TestConnectionAsync(new(Panel.Connection), default);
        // TestConnection tells a wrong key apart as AuthenticationFailed, where the jobs report a
        // bad login as RegistrarNotConfigured (see ErrorPathTests). An account name of only
        // whitespace counts as not saved.
        var refused = await _panel.Registrar.TestConnectionAsync(new(Panel.Connection with { ApiKey = "wrong" }), default);
        var unsaved = await _panel.Registrar.TestConnectionAsync(new(Panel.Connection with { AccountName = " " }), default);

        Assert.Equal(PanelConnectionTestResult.Connected(null, 1), connected);
        Assert.Equal(PanelConnectionOutcome.AuthenticationFailed, refused.Outcome);
        Assert.Equal(PanelConnectionOutcome.NotConfigured, unsaved.Outcome);
    }

    [Fact]
    public async Task GetStatus_reports_from_the_module_settings()
    {
        // The status is read from these module settings, not from a request's connection. With no
        // test_mode key the module reports the test environment as Degraded, and "False" switches
        // it to live and Ok.
        var test = new Panel(new Dictionary<string, string?>
        {
            ["account_id"] = EnomStandInSeed.Uid, ["api_key"] = EnomStandInSeed.Password,
        });
        var live = new Panel(new Dictionary<string, string?>
        {
            ["account_id"] = EnomStandInSeed.Uid, ["api_key"] = EnomStandInSeed.Password, ["test_mode"] = "False",
        });
        var wrong = new Panel(new Dictionary<string, string?> { ["account_id"] = EnomStandInSeed.Uid, ["api_key"] = "wrong" });

        Assert.Equal(new PluginStatusReport(PluginHealth.Degraded, EnomStatusReports.TestEnvironment), await test.Registrar.GetStatusAsync(default));
        Assert.Equal(new PluginStatusReport(PluginHealth.Ok, EnomStatusReports.Live), await live.Registrar.GetStatusAsync(default));
        Assert.Equal(new PluginStatusReport(PluginHealth.Failing, EnomStatusReports.AuthenticationFailed), await wrong.Registrar.GetStatusAsync(default));
        // The parameterless Panel carries no module settings, so its status is NotConfigured even
        // though jobs sent with Panel.Connection succeed.
        Assert.Equal(new PluginStatusReport(PluginHealth.Failing, EnomStatusReports.NotConfigured), await _panel.Registrar.GetStatusAsync(default));
    }

    [Fact]
    public async Task SetEmailForwarding_switches_it_once()
    {
        await _panel.RegisterAsync("mail-forward.com");

        var on = await _panel.Registrar.SetEmailForwardingAsync(Panel.Flag("mail-forward.com", true), default);
        var again = await _panel.Registrar.SetEmailForwardingAsync(Panel.Flag("mail-forward.com", true), default);

        Assert.Equal((PluginOutcome.Done, PluginOutcome.AlreadyDone), (on.Outcome, again.Outcome));
    }

    [Fact]
    public async Task AddEmailForwardingRule_adds_a_line_once()
    {
        await _panel.RegisterAsync("mail-forward.com");

        Assert.Equal(PluginOutcome.Done, await ForwardAsync("sales@mail-forward.com", "ada@example.org"));
        // A bare source and its full address name the same rule, and destinations are compared
        // without regard to case, so this repeat is AlreadyDone. The same source with a different
        // destination is refused, and UpdateEmailForwardingRule is the way to change it.
        Assert.Equal(PluginOutcome.AlreadyDone, await ForwardAsync("Sales", "ADA@example.org"));
        Assert.Equal(PluginOutcome.Refused, await ForwardAsync("sales", "bob@example.org"));
    }

    [Fact]
    public async Task UpdateEmailForwardingRule_points_a_line_elsewhere()
    {
        await _panel.RegisterAsync("mail-forward.com");
        await ForwardAsync("sales", "ada@example.org");

        var updated = await _panel.Registrar.UpdateEmailForwardingRuleAsync(Rule("sales", "bob@example.org"), default);
        // Updating a source that has no rule reports NotFound rather than creating it.
        var missing = await _panel.Registrar.UpdateEmailForwardingRuleAsync(Rule("info", "bob@example.org"), default);

        Assert.Equal((PluginOutcome.Done, PluginOutcome.NotFound), (updated.Outcome, missing.Outcome));
        // After the update, the rule points to the new destination, so adding that pair again
        // reports AlreadyDone.
        Assert.Equal(PluginOutcome.AlreadyDone, await ForwardAsync("sales", "bob@example.org"));
    }

    [Fact]
    public async Task DeleteEmailForwardingRule_removes_the_line()
    {
        await _panel.RegisterAsync("mail-forward.com");
        await ForwardAsync("sales", "ada@example.org");
        RegistrarEmailForwardingRemovalContext context = new() { Connection = Panel.Connection, Domain = Mail, Source = "sales" };

        var deleted = await _panel.Registrar.DeleteEmailForwardingRuleAsync(context, default);
        var again = await _panel.Registrar.DeleteEmailForwardingRuleAsync(context, default);

        Assert.Equal((PluginOutcome.Done, PluginOutcome.AlreadyDone), (deleted.Outcome, again.Outcome));
        // Once the rule is deleted, the same source can take a new destination, so the add reports
        // Done where it would otherwise be refused.
        Assert.Equal(PluginOutcome.Done, await ForwardAsync("sales", "bob@example.org"));
    }
}
