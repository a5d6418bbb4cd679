/*
 * Checks the pure rules the Enom plugin rests on, with no Enom involved. Some tests classify
 * response numbers and registry codes into failure kinds and judge whether they are transient.
 * Others parse or refuse response numbers, domain names, phone numbers, extended attributes, host
 * records, contacts and forwarding addresses. Each test feeds literal inputs straight to a static
 * rule and asserts the value or the yes/no it returns, gathering the inputs that must be refused
 * in Assert.All lists.
 */
using Renrelia.Hostpanel.Plugins.Enom.Application;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Tests;

/// <summary>The rules the jobs rest on that need no Enom.</summary>
public sealed class RuleTests
{
    /// <summary>
    /// Rows follow the order in which the classifier's rules apply. kind arrives as object? and is
    /// cast to EnomFailureKind?, so a null row asserts that Classify names no kind.
    /// </summary>
    [Theory]
    [InlineData(413380, EnomFailureKind.DomainNotHeld)] // the not-in-account parameter wins over the origin
    [InlineData(413378, EnomFailureKind.AccessDenied)] // an access parameter wins over the Authentication origin
    [InlineData(401000, EnomFailureKind.NotAuthenticated)]
    [InlineData(713153, EnomFailureKind.AccessDenied)] // Unauthorized wins over the domain parameter rule
    [InlineData(324000, EnomFailureKind.InsufficientFunds)]
    [InlineData(304152, EnomFailureKind.TldNotSupported)]
    [InlineData(302153, EnomFailureKind.DomainTaken)]
    [InlineData(316229, EnomFailureKind.DomainNotHeld)]
    [InlineData(304151, null)] // a domain parameter stops at the policy check
    [InlineData(315158, EnomFailureKind.NameserverRejected)]
    [InlineData(301285, EnomFailureKind.NameserverRejected)]
    [InlineData(301008, EnomFailureKind.ContactRejected)]
    [InlineData(315008, null)] // a contact field takes only a malformed value
    [InlineData(305195, EnomFailureKind.DnsRecordRejected)]
    [InlineData(303292, EnomFailureKind.DnsRecordRejected)]
    [InlineData(314258, EnomFailureKind.EppRejected)]
    [InlineData(302185, null)]
    [InlineData(306000, EnomFailureKind.PolicyViolation)]
    [InlineData(702185, EnomFailureKind.PolicyViolation)]
    [InlineData(304000, null)]
    public void EnomFailures_classifies_response_numbers_in_rule_order(int number, object? kind) =>
        Assert.Equal((EnomFailureKind?)kind, EnomFailures.Classify(new EnomResponseNumber(number)));

    /// <summary>
    /// These rows use the overload that takes a plain integer code rather than an
    /// EnomResponseNumber.
    /// </summary>
    [Theory]
    [InlineData(530, EnomFailureKind.NotAuthenticated)]
    [InlineData(546, EnomFailureKind.InsufficientFunds)]
    [InlineData(554, EnomFailureKind.DomainTaken)]
    [InlineData(553, EnomFailureKind.PolicyViolation)]
    [InlineData(549, null)]
    public void EnomFailures_classifies_registry_codes(int code, object? kind)
    {
        Assert.Equal((EnomFailureKind?)kind, EnomFailures.Classify(code));
        // These two checks do not depend on the row, so every row repeats them: 421 must count as
        // transient and 530 must not.
        Assert.True(EnomFailures.IsTransient(421));
        Assert.False(EnomFailures.IsTransient(530));
    }

    /// <summary>
    /// Only the numbers asserted true are treated as transient; the last row is one the rule treats
    /// as final.
    /// </summary>
    [Theory]
    [InlineData(604000, true)]
    [InlineData(318000, true)]
    [InlineData(307153, true)]
    [InlineData(308000, true)]
    [InlineData(713000, false)]
    public void EnomFailures_retries_only_outages(int number, bool transient) =>
        Assert.Equal(transient, EnomFailures.IsTransient(new EnomResponseNumber(number)));

    [Fact]
    public void EnomResponseNumber_reads_six_digits_strictly()
    {
        // The text may carry a leading zero, since only the value must fit six digits: 0157008
        // reads as 157008, which counts as a contact field, while 157080 and 157000 do not.
        Assert.True(EnomResponseNumber.TryParse("0157008", out var number));
        Assert.True(number.IsContactField());
        Assert.False(new EnomResponseNumber(157080).IsContactField());
        Assert.False(new EnomResponseNumber(157000).IsContactField());
        // Refused: 099999 (a value below six digits), 1000000 (above six digits) and text with
        // leading whitespace.
        Assert.All(["099999", "1000000", " 157008"],
            text => Assert.False(EnomResponseNumber.TryParse(text, out _)));
    }

    [Fact]
    public void EnomDomainName_splits_and_refuses()
    {
        // Trimming, lower-casing and dropping the trailing dot all happen before the split, and a
        // two-label suffix such as com.au stays whole as the Tld.
        Assert.True(EnomDomainName.TryParse(" Shop.Com.AU. ", out var name));
        Assert.Equal(("shop", "com.au", "shop.com.au"), (name.Sld, name.Tld, name.Full));
        // Refused: empty text, a bare suffix, an empty label, a hyphen at either end of a label,
        // an xn-- label, an underscore, a 64-character label, and a 258-character name made of
        // five 50-character labels plus .com.
        Assert.All(["", "com", "a..com", "-a.com", "a-.com", "xn--bcher-kva.com", "a_b.com",
                new string('a', 64) + ".com", string.Join('.', Enumerable.Repeat(new string('a', 50), 5)) + ".com"],
            text => Assert.False(EnomDomainName.TryParse(text, out _)));
    }

    /// <summary>
    /// Only numbers written with + or 00 and an assigned country code pass, and they come back as
    /// +code.subscriber with every separator removed; for example, " 0044 (20) 7123 4567" becomes
    /// +44.2071234567.
    /// </summary>
    [Theory]
    [InlineData("+1.202-555-0100", "+1.2025550100")]
    [InlineData(" 0044 (20) 7123 4567", "+44.2071234567")]
    [InlineData("+353 1 234 5678", "+353.12345678")]
    [InlineData("020 7123 4567", null)] // domestic
    [InlineData("+999.1234567", null)] // not an assigned code
    [InlineData("+2591234567", null)]
    [InlineData("+1.202", null)] // too short
    [InlineData("+44 1234567890123456", null)] // past fifteen digits
    [InlineData("+1.202.5550100", null)]
    [InlineData("+1 202 CALL NOW", null)]
    public void EnomPhoneNumbers_formats_only_international_numbers(string phone, string? formatted)
    {
        // The returned boolean must match whether a formatted value is expected, and on refusal
        // the out value must be null.
        Assert.Equal(formatted is not null, EnomPhoneNumbers.TryFormat(phone, out var result));
        Assert.Equal(formatted, result);
    }

    [Fact]
    public void EnomExtendedAttributeRules_keys_values_by_the_listed_name()
    {
        // The first entry must be present and take one of its listed values, because a set without
        // it is refused; the second has no list, so any non-blank value passes.
        IReadOnlyList<EnomExtendedAttribute> known =
            [new("us_nexus", true, ["C11", "C12"]), new("us_purpose", false, [])];

        Assert.True(EnomExtendedAttributeRules.TryResolve(known,
            new Dictionary<string, string> { ["US_NEXUS"] = "c11", ["us_purpose"] = "anything" }, out var resolved));
        // Keys come back under the listed name, while the value keeps the caller's case:
        // US_NEXUS=c11 resolves to us_nexus=c11.
        Assert.Equal("c11", resolved["us_nexus"]);
        // Refused: a missing required key, an unlisted value, an unknown key, the same key twice
        // in different case, and a blank value.
        Assert.All(new[]
        {
            new Dictionary<string, string> { ["us_purpose"] = "P1" },
            new Dictionary<string, string> { ["us_nexus"] = "C99" },
            new Dictionary<string, string> { ["us_nexus"] = "C11", ["other"] = "x" },
            new Dictionary<string, string> { ["us_nexus"] = "C11", ["US_nexus"] = "C12" },
            new Dictionary<string, string> { ["us_nexus"] = "C11", ["us_purpose"] = " " },
        }, given => Assert.False(EnomExtendedAttributeRules.TryResolve(known, given, out _)));
    }

    [Fact]
    public void EnomHostRecord_matches_the_way_the_registry_compares()
    {
        // Host is trimmed, and value case and a trailing dot are ignored, but type and preference
        // still count: this null preference matches 10 and not 20.
        var mx = new EnomHostRecord(EnomHostType.Mx, "@", "mail.example.com.", null);

        Assert.True(mx.Matches(new EnomHostRecord(EnomHostType.Mx, " @ ", "MAIL.example.com", 10)));
        Assert.False(mx.Matches(mx with { Preference = 20 }));
        Assert.False(mx.Matches(mx with { Type = EnomHostType.Cname }));
        // For TXT records a trailing dot is ignored, and a differing preference does not prevent
        // the match.
        Assert.True(new EnomHostRecord(EnomHostType.Txt, "@", "v=spf1 -all.", null)
            .Matches(new EnomHostRecord(EnomHostType.Txt, "@", "v=spf1 -all", 5)));
        // For A records the trailing dot is not dropped, so these two values differ.
        Assert.False(new EnomHostRecord(EnomHostType.A, "www", "192.0.2.1.", null)
            .Matches(new EnomHostRecord(EnomHostType.A, "www", "192.0.2.1", null)));
    }

    [Fact]
    public void EnomContactMapper_passes_on_only_a_full_personal_contact()
    {
        // Country is trimmed and upper-cased, a blank Address2 becomes null, and the phone is
        // formatted as in the phone rules.
        var contact = Panel.Contact with { Country = " us ", Address2 = "  " };

        Assert.True(EnomContactMapper.TryToEnom(contact, out var registrant));
        Assert.Equal(("US", null, "+44.2071234567"), (registrant.Country, registrant.Address2, registrant.Phone));
        // With no role contacts given, every role falls back to the same registrant object; a role
        // contact that is given is mapped in full, so one with an empty City refuses the whole
        // set.
        Assert.True(EnomContactMapper.TryToEnom(new RegistrarRoleContacts(null, null, null), registrant, out var roles));
        Assert.Same(registrant, roles.AuxBilling);
        Assert.False(EnomContactMapper.TryToEnom(new RegistrarRoleContacts(contact with { City = "" }, null, null), registrant, out _));
        // Refused: any organization, a country that is not two letters, a blank email and a
        // domestic phone number.
        Assert.All([contact with { Organization = "Acme" }, contact with { Country = "u1" }, contact with { Country = "usa" },
                contact with { Email = " " }, contact with { Phone = "020 7123 4567" }],
            refused => Assert.False(EnomContactMapper.TryToEnom(refused, out _)));
    }

    [Fact]
    public void EnomForwardingAddresses_takes_a_local_part_and_one_plain_address()
    {
        // TryAlias needs a parsed domain to compare the address's domain against.
        Assert.True(EnomDomainName.TryParse("example.com", out var domain));
        // An address within the domain is trimmed and lower-cased down to its local part.
        Assert.True(EnomForwardingAddresses.TryAlias(" Sales@EXAMPLE.com ", domain, out var alias));
        Assert.Equal("sales", alias);
        // Refused: another domain, empty text, a space, and a 31-character local part.
        Assert.All(["sales@other.com", "", "a b", new string('a', 31)],
            source => Assert.False(EnomForwardingAddresses.TryAlias(source, domain, out _)));
        // A destination needs exactly one @ with text on both sides and no inner space;
        // surrounding whitespace is accepted.
        Assert.True(EnomForwardingAddresses.IsDestination(" ada@example.org "));
        Assert.All(["@example.org", "ada@", "ada@b@c", "a da@example.org"],
            destination => Assert.False(EnomForwardingAddresses.IsDestination(destination)));
    }
}
