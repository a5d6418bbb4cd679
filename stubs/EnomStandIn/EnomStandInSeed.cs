// Stand-in for Enom's reseller interface: the state the stand-in starts from.
namespace EnomStandIn;

/// <summary>What the stand-in starts with: one reseller login and its balance, the TLDs it sells, names held at
/// other registrars, premium names and its own nameservers.</summary>
public static class EnomStandInSeed
{
    public const string Uid = "resellid";
    public const string Password = "resellpw";
    public const decimal Balance = 500.00m;

    public static readonly string[] OwnNameservers = ["dns1.standin-dns.test", "dns2.standin-dns.test"];

    public static IEnumerable<StandInTld> Tlds() =>
    [
        new("com", 8.99m, 8.99m, 10.99m) { AllowsPrivacy = true },
        new("net", 10.99m, 10.99m, 12.99m) { AllowsPrivacy = true },
        // Transfers into .org are not sold.
        new("org", 11.49m, null, 11.49m) { AllowsPrivacy = true },
        new("io", 35.00m, 35.00m, 35.00m) { MaxYears = 5 },
        new("us", 7.50m, 7.50m, 7.50m)
        {
            Attributes =
            [
                new("us_nexus", true, ["C11", "C12", "C21", "C31", "C32"]),
                new("us_purpose", false, ["P1", "P2", "P3", "P4", "P5"]),
            ],
        },
        new("luxury", 900.00m, 900.00m, 900.00m) { MinYears = 2 },
        // Purchases in .xyz are queued and registered later.
        new("xyz", 1.99m, 1.99m, 1.99m) { AllowsPrivacy = true, Queued = true },
    ];

    /// <summary>Names held at other registrars, with the authorisation code each one's registrar issued.</summary>
    public static IReadOnlyDictionary<string, string> HeldElsewhere { get; } = new Dictionary<string, string>
    {
        ["elsewhere-example.com"] = "EPP-7Q2M-44XK",
        ["moving-target.net"] = "NET-AUTH-0031",
    };

    public static readonly string[] Premium = ["gold.com", "vip.io"];
}

public sealed record StandInTld(string Name, decimal? Register, decimal? Transfer, decimal? Renew)
{
    public int MinYears { get; init; } = 1;
    public int MaxYears { get; init; } = 10;
    public bool AllowsPrivacy { get; init; }
    public bool Queued { get; init; }
    public IReadOnlyList<StandInAttribute> Attributes { get; init; } = [];
}

public sealed record StandInAttribute(string Name, bool Required, IReadOnlyList<string> Options);
