// Stand-in for Enom's reseller interface, a remote service that can't be reached from here. It answers the
// plug-in's form posts in process, from state it keeps in memory for as long as the handler lives.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace EnomStandIn;

/// <summary>An HttpMessageHandler that plays Enom's reseller interface: it reads the urlencoded command and answers
/// with an <c>interface-response</c> document computed from the state it holds.</summary>
public sealed class EnomStandInHandler : HttpMessageHandler
{
    private const string DateFormat = "M/d/yyyy h:mm:ss tt";

    // Response numbers: system digit, two error digits, three parameter digits.
    private const int NotAuthenticated = 413000;
    private const int DomainNotInAccount = 713380;
    private const int DomainTaken = 702153;
    private const int DomainRefused = 706153;
    private const int TldNotOffered = 715152;
    private const int OutOfRange = 703000;
    private const int PolicyRefused = 706000;
    private const int AlreadyThere = 702000;
    private const int NotThere = 716000;
    private const int InvalidValue = 704000;
    private const int MissingValue = 701000;
    private const int MissingContactField = 701001;
    private const int NameserverRejected = 704158;
    private const int MissingAuthCode = 701258;
    private const int WrongAuthCode = 704258;
    private const int HostAddressRejected = 704195;
    private const int RecordTypeRejected = 704293;
    private const int NoFunds = 724000;

    private static readonly string[] RequiredContactFields =
        ["FirstName", "LastName", "Address1", "City", "Country", "EmailAddress", "Phone"];

    private static readonly string[] ContactFields =
    [
        "FirstName", "LastName", "OrganizationName", "Address1", "Address2", "City", "StateProvince", "PostalCode",
        "Country", "EmailAddress", "Phone",
    ];

    private static readonly string[] HostTypes = ["A", "AAAA", "CNAME", "MX", "TXT"];

    private readonly object _gate = new();
    private readonly TextWriter _log;
    private readonly Dictionary<string, StandInTld> _tlds;
    private readonly Dictionary<string, string> _elsewhere;
    private readonly HashSet<string> _premium;
    private readonly Dictionary<string, Held> _held = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, Held> _queued = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<TransferOrder> _orders = [];
    private decimal _balance = EnomStandInSeed.Balance;
    private long _nextOrderId = 1001;

    /// <param name="log">Where the stand-in writes what it would have mailed; the console when none is given.</param>
    public EnomStandInHandler(TextWriter? log = null)
    {
        _log = log ?? Console.Out;
        _tlds = EnomStandInSeed.Tlds().ToDictionary(tld => tld.Name, StringComparer.OrdinalIgnoreCase);
        _elsewhere = new Dictionary<string, string>(EnomStandInSeed.HeldElsewhere, StringComparer.OrdinalIgnoreCase);
        _premium = new HashSet<string>(EnomStandInSeed.Premium, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>What the stand-in has mailed so far, one line a letter.</summary>
    public List<string> Outbox { get; } = [];

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
    {
        // Only the request body is read, so parameters sent in the URL's query string are ignored
        // here. Enom's reseller interface also takes them from the query string.
        var body = request.Content is null ? "" : await request.Content.ReadAsStringAsync(ct);
        var form = new Form(body);
        var command = form["command"] ?? "";
        var root = new XElement("interface-response");
        lock (_gate)
        {
            try
            {
                if (form["uid"] != EnomStandInSeed.Uid || form["pw"] != EnomStandInSeed.Password)
                    throw Refuse(NotAuthenticated, "Invalid client login");
                root.Add(Run(command, form));
                root.Add(new XElement("ErrCount", 0));
            }
            catch (Refusal refusal)
            {
                // A refusal adds only its number, and the text given to Refuse is never written
                // out. Enom also returns the error text in its response.
                root.Add(new XElement("ErrCount", 1), new XElement("ResponseNumber", refusal.Number));
            }
        }

        root.Add(new XElement("Done", "true"));
        return new HttpResponseMessage(HttpStatusCode.OK)
        {
            RequestMessage = request,
            Content = new StringContent(root.ToString(), Encoding.UTF8, "text/xml"),
        };
    }

    /// <summary>
    /// Enom's interface has many more commands. Here any command not listed is refused with
    /// InvalidValue.
    /// </summary>
    private IEnumerable<object> Run(string command, Form form) => command.ToUpperInvariant() switch
    {
        "CHECK" => Check(form),
        "GETDOMAININFO" => GetDomainInfo(form),
        "GETREGISTRATIONSTATUS" => GetRegistrationStatus(form),
        "PURCHASE" => Purchase(form),
        "EXTEND" => Extend(form),
        "GETDNS" => GetDns(form),
        "MODIFYNS" => ModifyNs(form),
        "GETREGLOCK" => [new XElement("reg-lock", Bit(HeldName(form).Locked))],
        "SETREGLOCK" => Set(form, held => held.Locked = form["UnlockRegistrar"] != "1"),
        "GETRENEW" => [new XElement("auto-renew", Bit(HeldName(form).AutoRenew))],
        "SETRENEW" => Set(form, held => held.AutoRenew = form["RenewFlag"] == "1"),
        "GETCONTACTS" => GetContacts(form),
        "CONTACTS" => SetContacts(form),
        "GETBALANCE" => GetBalance(),
        "PURCHASESERVICES" => PurchaseServices(form),
        "ENABLESERVICES" => SwitchService(form, true),
        "DISABLESERVICES" => SwitchService(form, false),
        "GETHOSTS" => HeldName(form).Hosts.Select(host => new XElement("host",
            new XElement("name", host.Name), new XElement("type", host.Type), new XElement("address", host.Address),
            host.Preference is { } preference ? new XElement("mxpref", preference) : null)),
        "SETHOSTS" => SetHosts(form),
        "GETFORWARDING" => GetForwarding(form),
        "FORWARDING" => SetForwarding(form),
        "GETEXTATTRIBUTES" => GetExtAttributes(form),
        "PE_GETDOMAINPRICING" => GetPricing(),
        "GETDOMAINS" => GetDomains(form),
        "TP_CREATEORDER" => CreateTransfer(form),
        "TP_GETORDERSBYDOMAIN" => GetTransferOrders(form),
        "TP_CANCELORDER" => CancelTransfer(form),
        "SYNCHAUTHINFO" => SendAuthInfo(form),
        _ => throw Refuse(InvalidValue, "Invalid command"),
    };

    private IEnumerable<object> Check(Form form)
    {
        var name = NameOf(form["SLD"], form["TLD"]);
        var tld = Offered(form["TLD"]);
        var taken = IsTaken(name);
        return
        [
            new XElement("Domains", new XElement("Domain",
                new XElement("RRPCode", taken ? 211 : 210),
                new XElement("IsPremium", _premium.Contains(name) ? "True" : "False"),
                new XElement("Properties",
                    new XElement("AllowWPPS", tld.AllowsPrivacy ? "True" : "False"),
                    new XElement("MinRegYear", tld.MinYears),
                    new XElement("MaxRegYear", tld.MaxYears)))),
        ];
    }

    private IEnumerable<object> GetDomainInfo(Form form)
    {
        var held = HeldName(form);
        return
        [
            new XElement("GetDomainInfo",
                new XElement("status",
                    new XElement("expiration", Date(held.ExpiresAt)),
                    new XElement("registrationstatus", "Registered"))),
        ];
    }

    /// <summary>A queued name reads Processing once, and is registered after that read.</summary>
    private IEnumerable<object> GetRegistrationStatus(Form form)
    {
        var name = NameOf(form["SLD"], form["TLD"]);
        if (_held.ContainsKey(name))
            return [new XElement("registrationstatus", "Registered")];
        // A queued name moves into the account right after the read that reports it Processing. At
        // Enom, the move depends on the registry completing the order, not on how often the status
        // is read.
        if (!_queued.Remove(name, out var queued))
            throw Refuse(DomainNotInAccount, "Domain name not found");
        _held[name] = queued;
        return [new XElement("registrationstatus", "Processing")];
    }

    private IEnumerable<object> Purchase(Form form)
    {
        var name = NameOf(form["SLD"], form["TLD"]);
        var tld = Offered(form["TLD"]);
        if (tld.Register is not { } price)
            throw Refuse(TldNotOffered, "Registration is not offered for this TLD");
        if (IsTaken(name))
            throw Refuse(DomainTaken, "Domain name not available");
        if (_premium.Contains(name))
            throw Refuse(DomainRefused, "Premium names are not sold through this account");
        var years = Years(form, tld);
        var contacts = ReadContacts(form, "Registrant", "Tech", "Admin", "AuxBilling");
        CheckAttributes(form, tld);
        var nameservers = form["UseDNS"] == "default" ? [] : ReadNameservers(form);
        Charge(price * years);

        var held = new Held(name, DateTimeOffset.UtcNow.AddYears(years), contacts)
        {
            AutoRenew = form["RenewName"] == "1",
            Locked = form["UnlockRegistrar"] != "1",
            Nameservers = nameservers,
        };
        if (tld.Queued)
        {
            _queued[name] = held;
            return [new XElement("RRPCode", 200), new XElement("OrderStatus", "Order Pending")];
        }

        _held[name] = held;
        return
        [
            new XElement("RRPCode", 200),
            new XElement("OrderStatus", "Success"),
            new XElement("DomainInfo", new XElement("RegistryExpDate", Date(held.ExpiresAt))),
        ];
    }

    private IEnumerable<object> Extend(Form form)
    {
        var held = HeldName(form);
        var tld = Offered(held.Tld);
        if (tld.Renew is not { } price)
            throw Refuse(TldNotOffered, "Renewal is not offered for this TLD");
        var years = Years(form, tld);
        Charge(price * years);
        held.ExpiresAt = held.ExpiresAt.AddYears(years);
        return
        [
            new XElement("RRPCode", 200),
            new XElement("DomainInfo", new XElement("RegistryExpDate", Date(held.ExpiresAt))),
        ];
    }

    private IEnumerable<object> GetDns(Form form)
    {
        var held = HeldName(form);
        var own = held.Nameservers.Count == 0;
        IEnumerable<string> servers = own ? EnomStandInSeed.OwnNameservers : held.Nameservers;
        var answer = servers.Select(server => (object)new XElement("dns", server)).ToList();
        if (own)
            answer.Add(new XElement("UseDNS", "default"));
        return answer;
    }

    private IEnumerable<object> ModifyNs(Form form)
    {
        var held = HeldName(form);
        var servers = ReadNameservers(form);
        if (servers.Count == 0)
            throw Refuse(NameserverRejected, "At least one nameserver is needed");
        held.Nameservers = servers.SequenceEqual(EnomStandInSeed.OwnNameservers, StringComparer.OrdinalIgnoreCase)
            ? []
            : servers;
        return [];
    }

    private IEnumerable<object> GetContacts(Form form)
    {
        var held = HeldName(form);
        var privacyAllowed = Offered(held.Tld).AllowsPrivacy;
        return
        [
            new XElement("GetContacts",
                new XElement("Registrant", ContactFields.Select(field =>
                    new XElement("Registrant" + field, held.Contacts.GetValueOrDefault("Registrant" + field, "")))),
                new XElement("WPPSAllowed", Bit(privacyAllowed)),
                new XElement("WPPSExists", Bit(held.PrivacyExists)),
                new XElement("WPPSEnabled", Bit(held.PrivacyEnabled))),
        ];
    }

    private IEnumerable<object> SetContacts(Form form)
    {
        var held = HeldName(form);
        if (!string.Equals(form["ContactType"], "REGISTRANT", StringComparison.OrdinalIgnoreCase))
            throw Refuse(InvalidValue, "Only the registrant contact can be set here");
        foreach (var pair in ReadContacts(form, "Registrant"))
            held.Contacts[pair.Key] = pair.Value;
        foreach (var field in ContactFields.Where(field => form["Registrant" + field] is null))
            held.Contacts.Remove("Registrant" + field);
        return [];
    }

    /// <summary>
    /// Only the domain count is given, and the balance that Charge draws down is never reported.
    /// Enom's GetBalance also returns the account balance.
    /// </summary>
    private IEnumerable<object> GetBalance() =>
    [
        new XElement("DomainCount", _held.Count),
    ];

    private IEnumerable<object> PurchaseServices(Form form)
    {
        var held = HeldName(form);
        if (form["Service"] != "WPPS")
            throw Refuse(InvalidValue, "Only WPPS can be bought here");
        if (!Offered(held.Tld).AllowsPrivacy)
            throw Refuse(PolicyRefused, "WHOIS privacy is not allowed for this TLD");
        if (held.PrivacyExists)
            throw Refuse(AlreadyThere, "WHOIS privacy has already been bought for this name");
        held.PrivacyExists = held.PrivacyEnabled = true;
        return [];
    }

    private IEnumerable<object> SwitchService(Form form, bool on)
    {
        var held = HeldName(form);
        switch (form["Service"])
        {
            case "WPPS":
                if (!held.PrivacyExists)
                    throw Refuse(NotThere, "WHOIS privacy has not been bought for this name");
                held.PrivacyEnabled = on;
                break;
            case "EmailForwarding":
                held.ForwardingEnabled = on;
                break;
            default:
                throw Refuse(InvalidValue, "Unknown service");
        }

        return [];
    }

    private IEnumerable<object> SetHosts(Form form)
    {
        var held = HeldName(form);
        var hosts = new List<Host>();
        for (var i = 1; form["HostName" + i] is { } name; i++)
        {
            var type = (form["RecordType" + i] ?? "").ToUpperInvariant();
            var address = form["Address" + i] ?? "";
            if (!HostTypes.Contains(type))
                throw Refuse(RecordTypeRejected, "Unknown record type");
            if (!Fits(type, address))
                throw Refuse(HostAddressRejected, "The address does not fit the record type");
            hosts.Add(new Host(name, type, address, int.TryParse(form["MXPref" + i], out var preference)
                ? preference
                : type == "MX" ? 10 : null));
        }

        held.Hosts = hosts;
        return [];
    }

    private IEnumerable<object> GetForwarding(Form form)
    {
        var held = HeldName(form);
        return held.Forwards
            .Select(rule => (object)new XElement("eforward",
                new XElement("alias", rule.Alias), new XElement("forward-to", rule.To)))
            .Prepend(new XElement("EmailForwardingEnabled", Bit(held.ForwardingEnabled)));
    }

    private IEnumerable<object> SetForwarding(Form form)
    {
        var held = HeldName(form);
        var rules = new List<(string Alias, string To)>();
        for (var i = 1; form["Address" + i] is { } alias; i++)
        {
            var to = form["ForwardTo" + i] ?? "";
            if (alias.Length == 0 || to.IndexOf('@') <= 0)
                throw Refuse(InvalidValue, "A forward needs an alias and a mail address");
            rules.Add((alias, to));
        }

        held.Forwards = rules;
        return [];
    }

    private IEnumerable<object> GetExtAttributes(Form form) =>
    [
        new XElement("Attributes", Offered(form["TLD"]).Attributes.Select(attribute => new XElement("Attribute",
            new XElement("Name", attribute.Name),
            new XElement("Required", Bit(attribute.Required)),
            new XElement("Options", attribute.Options.Select(option =>
                new XElement("Option", new XElement("Value", option))))))),
    ];

    private IEnumerable<object> GetPricing() =>
    [
        new XElement("pricestructure", _tlds.Values.Select(tld => new XElement("product",
            new XElement("tld", tld.Name),
            Price("reg", "register", tld.Register),
            Price("tran", "transfer", tld.Transfer),
            Price("renew", "renew", tld.Renew)))),
    ];

    private IEnumerable<object> GetDomains(Form form)
    {
        var start = Math.Max(1, int.TryParse(form["Start"], out var s) ? s : 1);
        var display = Math.Clamp(int.TryParse(form["Display"], out var d) ? d : 25, 1, 100);
        var names = _held.Values.OrderBy(held => held.Name, StringComparer.Ordinal).ToList();
        var page = names.Skip(start - 1).Take(display).ToList();
        var next = start - 1 + page.Count < names.Count ? start + page.Count : 0;
        return
        [
            new XElement("domain-list", page.Select(held => new XElement("domain",
                new XElement("sld", held.Name[..^(held.Tld.Length + 1)]),
                new XElement("tld", held.Tld),
                new XElement("expiration-date", Date(held.ExpiresAt))))),
            new XElement("NextRecords", next),
        ];
    }

    private IEnumerable<object> CreateTransfer(Form form)
    {
        if (form["DomainCount"] != "1")
            throw Refuse(OutOfRange, "One name an order");
        var name = NameOf(form["SLD1"], form["TLD1"]);
        var tld = Offered(form["TLD1"]);
        if (tld.Transfer is not { } price)
            throw Refuse(TldNotOffered, "Transfers are not offered for this TLD");
        if (_held.ContainsKey(name))
            throw Refuse(DomainTaken, "The name is already in this account");
        if (!_elsewhere.TryGetValue(name, out var code) || _orders.Any(order => order.Name == name && order.IsOpen))
            throw Refuse(DomainRefused, "The name can't be transferred");
        if (string.IsNullOrWhiteSpace(form["AuthInfo1"]))
            throw Refuse(MissingAuthCode, "The authorisation code is missing");
        if (form["AuthInfo1"] != code)
            throw Refuse(WrongAuthCode, "The authorisation code is wrong");
        var contacts = ReadContacts(form, "Registrant", "Tech", "Admin", "AuxBilling");
        CheckAttributes(form, tld);
        Charge(price);

        var order = new TransferOrder(_nextOrderId++, name, price,
            new Held(name, DateTimeOffset.UtcNow.AddYears(1), contacts)
            { Locked = form["Lock"] == "1" });
        _orders.Add(order);
        return [new XElement("transferorderid", order.Id)];
    }

    /// <summary>An open order reads Processing once; at a later read the name moves into the account and the order
    /// is complete.</summary>
    private IEnumerable<object> GetTransferOrders(Form form)
    {
        var name = NameOf(form["SLD"], form["TLD"]);
        var orders = _orders.Where(order => order.Name == name).ToList();
        foreach (var order in orders.Where(order => order.IsOpen))
        {
            // The first read of an open order only counts it, and the next read completes it. At
            // Enom a transfer completes when the losing registrar and the registry finish, not
            // after a number of reads.
            if (order.Reads++ == 0)
                continue;
            order.Status = TransferStatus.Complete;
            _elsewhere.Remove(name);
            _held[name] = order.Domain;
        }

        return orders.Select(order => new XElement("TransferOrder",
            new XElement("transferorderid", order.Id),
            new XElement("statusid", (int)order.Status)));
    }

    private IEnumerable<object> CancelTransfer(Form form)
    {
        var order = _orders.FirstOrDefault(order => order.Id.ToString(CultureInfo.InvariantCulture) == form["TransferOrderID"])
            ?? throw Refuse(NotThere, "No such transfer order");
        if (!order.IsOpen)
            throw Refuse(PolicyRefused, "The order can no longer be cancelled");
        order.Status = TransferStatus.Canceled;
        _balance += order.Price;
        return [];
    }

    private IEnumerable<object> SendAuthInfo(Form form)
    {
        var held = HeldName(form);
        if (form["EmailEPP"] != "True")
            throw Refuse(MissingValue, "EmailEPP must be True");
        // Nothing is mailed: the letter is only written to the log and kept in Outbox. Enom sends
        // the code to the registrant.
        var line = $"Enom stand-in: the authorisation code of {held.Name} was mailed to " +
                   $"{held.Contacts.GetValueOrDefault("RegistrantEmailAddress", "the registrant")}.";
        Outbox.Add(line);
        _log.WriteLine(line);
        return [];
    }

    private IEnumerable<object> Set(Form form, Action<Held> change)
    {
        change(HeldName(form));
        return [];
    }

    private Held HeldName(Form form) =>
        _held.GetValueOrDefault(NameOf(form["SLD"], form["TLD"]))
        ?? throw Refuse(DomainNotInAccount, "Domain name not found");

    private StandInTld Offered(string? tld) =>
        _tlds.GetValueOrDefault(tld ?? "") ?? throw Refuse(TldNotOffered, "TLD not offered");

    private bool IsTaken(string name) =>
        _held.ContainsKey(name) || _queued.ContainsKey(name) || _elsewhere.ContainsKey(name);

    private void Charge(decimal amount)
    {
        if (amount > _balance)
            throw Refuse(NoFunds, "Insufficient funds");
        _balance -= amount;
    }

    private static int Years(Form form, StandInTld tld) =>
        int.TryParse(form["NumYears"], out var years) && years >= tld.MinYears && years <= tld.MaxYears
            ? years
            : throw Refuse(OutOfRange, "The number of years is out of range for this TLD");

    private static Dictionary<string, string> ReadContacts(Form form, params string[] prefixes)
    {
        var contacts = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (var prefix in prefixes)
        {
            var index = 1;
            foreach (var field in ContactFields)
            {
                var value = form[prefix + field];
                if (RequiredContactFields.Contains(field) && string.IsNullOrWhiteSpace(value))
                    throw Refuse(MissingContactField - 1 + index, $"{prefix}{field} is missing");
                if (value is not null)
                    contacts[prefix + field] = value;
                index++;
            }
        }

        return contacts;
    }

    private static void CheckAttributes(Form form, StandInTld tld)
    {
        foreach (var attribute in tld.Attributes)
        {
            var value = form[attribute.Name];
            if (value is null && attribute.Required)
                throw Refuse(MissingValue, $"{attribute.Name} is required for this TLD");
            if (value is not null && attribute.Options.Count > 0
                && !attribute.Options.Contains(value, StringComparer.OrdinalIgnoreCase))
                throw Refuse(InvalidValue, $"{attribute.Name} does not take that value");
        }
    }

    private static List<string> ReadNameservers(Form form)
    {
        var servers = new List<string>();
        for (var i = 1; form["NS" + i] is { } server; i++)
        {
            if (!IsHostName(server))
                throw Refuse(NameserverRejected, "Invalid nameserver");
            servers.Add(server.ToLowerInvariant());
        }

        return servers;
    }

    private static bool Fits(string type, string address) => type switch
    {
        "A" => IPAddress.TryParse(address, out var v4) && v4.AddressFamily == AddressFamily.InterNetwork
                                                      && address.Count(c => c == '.') == 3,
        "AAAA" => IPAddress.TryParse(address, out var v6) && v6.AddressFamily == AddressFamily.InterNetworkV6,
        "CNAME" or "MX" => IsLabels(address.TrimEnd('.')),
        _ => address.Length > 0,
    };

    private static bool IsHostName(string name) => name.Contains('.') && IsLabels(name);

    /// <summary>One or more valid labels: a CNAME or MX target of one label stays relative to the zone.</summary>
    private static bool IsLabels(string name) =>
        name.Length is > 0 and <= 253
        && name.Split('.').All(label => label.Length is > 0 and <= 63
            && label.All(c => char.IsAsciiLetterOrDigit(c) || c == '-') && label[0] != '-' && label[^1] != '-');

    private static XElement[] Price(string suffix, string operation, decimal? price) =>
        price is { } amount
            ?
            [
                new XElement(operation + "enabled", "True"),
                new XElement("resellerprice" + suffix, amount.ToString("0.00", CultureInfo.InvariantCulture)),
            ]
            : [new XElement(operation + "enabled", "False")];

    private static string NameOf(string? sld, string? tld) => $"{sld}.{tld}".ToLowerInvariant();

    private static string Date(DateTimeOffset value) =>
        value.UtcDateTime.ToString(DateFormat, CultureInfo.InvariantCulture);

    private static int Bit(bool value) => value ? 1 : 0;

    private static Refusal Refuse(int number, string text) => new(number, text);

    private sealed class Refusal(int number, string text) : Exception(text)
    {
        public int Number { get; } = number;
    }

    /// <summary>The urlencoded form of one request; a name sent twice keeps its first value.</summary>
    private sealed class Form
    {
        private readonly Dictionary<string, string> _values = new(StringComparer.OrdinalIgnoreCase);

        public Form(string body)
        {
            foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var cut = pair.IndexOf('=');
                var name = Uri.UnescapeDataString(cut < 0 ? pair : pair[..cut]);
                _values.TryAdd(name, cut < 0 ? "" : Uri.UnescapeDataString(pair[(cut + 1)..]));
            }
        }

        public string? this[string name] => _values.GetValueOrDefault(name);
    }

    private sealed class Held(string name, DateTimeOffset expiresAt, Dictionary<string, string> contacts)
    {
        public string Name { get; } = name;
        public string Tld => Name[(Name.IndexOf('.') + 1)..];
        public DateTimeOffset ExpiresAt { get; set; } = expiresAt;
        public Dictionary<string, string> Contacts { get; } = contacts;
        public bool Locked { get; set; }
        public bool AutoRenew { get; set; }
        public bool PrivacyExists { get; set; }
        public bool PrivacyEnabled { get; set; }
        public bool ForwardingEnabled { get; set; }
        /// <summary>Empty while the name is on the stand-in's own nameservers.</summary>
        public List<string> Nameservers { get; set; } = [];
        public List<Host> Hosts { get; set; } = [];
        public List<(string Alias, string To)> Forwards { get; set; } = [];
    }

    private sealed record Host(string Name, string Type, string Address, int? Preference);

    private enum TransferStatus
    {
        Processing = 3,
        Complete = 6,
        Canceled = 7,
    }

    private sealed class TransferOrder(long id, string name, decimal price, Held domain)
    {
        public long Id { get; } = id;
        public string Name { get; } = name;
        public string Tld => Name[(Name.IndexOf('.') + 1)..];
        public decimal Price { get; } = price;
        public Held Domain { get; } = domain;
        public TransferStatus Status { get; set; } = TransferStatus.Processing;
        public int Reads { get; set; }
        public bool IsOpen => Status == TransferStatus.Processing;
    }
}
