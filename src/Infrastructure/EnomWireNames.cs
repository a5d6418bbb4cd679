/*
 * Translates between the plugin's enums and the exact strings Enom sends and expects. The mapping
 * methods turn a command, service or host record type into its wire name, and the Try methods read
 * host types, registration statuses and timed TLD order statuses back. Outgoing mappings throw on
 * a value they do not list, while the readers return false and leave a default, so callers decide
 * what an unknown wording means. Reading host types reuses the outgoing mapping, so each type's
 * wire name is spelled in one place. Reading ignores case and surrounding blanks.
 */
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>The strings Enom uses on the wire for commands, services, host record types and
/// statuses.</summary>
internal static class EnomWireNames
{
    /// <summary>Enom reports a completed timed TLD order in <c>&lt;Status&gt;</c> with this exact
    /// wording.</summary>
    private const string OrderCompleted = "Success";

    /// <summary>An order Enom has taken but not yet stamped with a result.</summary>
    private const string OrderPending = "Order Pending";

    /// <summary>
    /// Supplies the command form field that EnomTransport posts. Several spellings differ from the
    /// enum name, such as GetDns becoming GetDNS and TpCreateOrder becoming TP_CreateOrder, so this
    /// table cannot be replaced by ToString.
    /// </summary>
    public static string Command(EnomCommand command) => command switch
    {
        EnomCommand.Check => "Check",
        EnomCommand.GetDomainInfo => "GetDomainInfo",
        EnomCommand.Purchase => "Purchase",
        EnomCommand.Extend => "Extend",
        EnomCommand.GetDns => "GetDNS",
        EnomCommand.ModifyNs => "ModifyNS",
        EnomCommand.GetRegLock => "GetRegLock",
        EnomCommand.SetRegLock => "SetRegLock",
        EnomCommand.GetRenew => "GetRenew",
        EnomCommand.SetRenew => "SetRenew",
        EnomCommand.GetContacts => "GetContacts",
        EnomCommand.Contacts => "Contacts",
        EnomCommand.GetBalance => "GetBalance",
        EnomCommand.PurchaseServices => "PurchaseServices",
        EnomCommand.EnableServices => "EnableServices",
        EnomCommand.DisableServices => "DisableServices",
        EnomCommand.GetHosts => "GetHosts",
        EnomCommand.SetHosts => "SetHosts",
        EnomCommand.GetForwarding => "GetForwarding",
        EnomCommand.Forwarding => "Forwarding",
        EnomCommand.TpCreateOrder => "TP_CreateOrder",
        EnomCommand.TpGetOrdersByDomain => "TP_GetOrdersByDomain",
        EnomCommand.TpCancelOrder => "TP_CancelOrder",
        EnomCommand.SynchAuthInfo => "SynchAuthInfo",
        EnomCommand.GetRegistrationStatus => "GetRegistrationStatus",
        EnomCommand.PeGetDomainPricing => "PE_GetDomainPricing",
        EnomCommand.GetExtAttributes => "GetExtAttributes",
        EnomCommand.GetDomains => "GetDomains",
        _ => throw new ArgumentOutOfRangeException(nameof(command), command, "Not an Enom command."),
    };

    /// <summary>
    /// Wire names here need not match the enum names, as WhoisPrivacy shows; any other value
    /// throws.
    /// </summary>
    public static string Service(EnomService service) => service switch
    {
        EnomService.WhoisPrivacy => "WPPS",
        EnomService.EmailForwarding => "EmailForwarding",
        _ => throw new ArgumentOutOfRangeException(nameof(service), service, "Not an Enom service."),
    };

    public static string HostType(EnomHostType type) => type switch
    {
        EnomHostType.A => "A",
        EnomHostType.Aaaa => "AAAA",
        EnomHostType.Cname => "CNAME",
        EnomHostType.Mx => "MX",
        EnomHostType.Mxe => "MXE",
        EnomHostType.Txt => "TXT",
        EnomHostType.Url => "URL",
        EnomHostType.Frame => "FRAME",
        _ => throw new ArgumentOutOfRangeException(nameof(type), type, "Not an Enom host record type."),
    };

    /// <summary>Reads a host record type by its wire name, ignoring case and surrounding blanks.</summary>
    public static bool TryHostType(string? text, out EnomHostType type)
    {
        foreach (var candidate in Enum.GetValues<EnomHostType>())
        {
            // Null text never matches, because string.Equals returns false against a non-null wire
            // name, so null or an unknown name falls through to false with the default type.
            if (string.Equals(HostType(candidate), text?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                type = candidate;
                return true;
            }
        }

        type = default;
        return false;
    }

    /// <summary>Reads a registration status Enom reports; an empty value means no status has been
    /// reported yet.</summary>
    public static bool TryRegistrationStatus(string? text, out EnomRegistrationStatus status)
    {
        var value = text?.Trim();
        if (string.IsNullOrEmpty(value))
        {
            status = EnomRegistrationStatus.None;
            return true;
        }

        // Besides blank input, the literal word Null also reads as None. The lookup ignores case,
        // and an unknown wording returns false with status left at its default.
        return RegistrationStatuses.TryGetValue(value, out status);
    }

    /// <summary>What a timed TLD order currently says; an unrecognised wording leaves the default,
    /// which names no status, and returns false.</summary>
    public static bool TryOrderStatus(string? text, out EnomOrderStatus status)
    {
        // Set first so that every false return leaves the default. Both comparisons trim, so "
        // order pending " reads as Pending.
        status = default;
        if (string.Equals(text?.Trim(), OrderCompleted, StringComparison.OrdinalIgnoreCase))
        {
            status = EnomOrderStatus.Completed;
            return true;
        }

        if (string.Equals(text?.Trim(), OrderPending, StringComparison.OrdinalIgnoreCase))
        {
            status = EnomOrderStatus.Pending;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Static field initialisers run before any method of the class reads this table, so its place
    /// below the methods does not matter.
    /// </summary>
    private static readonly Dictionary<string, EnomRegistrationStatus> RegistrationStatuses = new(
        StringComparer.OrdinalIgnoreCase)
    {
        ["Null"] = EnomRegistrationStatus.None,
        ["Processing"] = EnomRegistrationStatus.Processing,
        ["Registered"] = EnomRegistrationStatus.Registered,
        ["Hosted"] = EnomRegistrationStatus.Hosted,
    };
}
