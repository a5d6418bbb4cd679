using System.Diagnostics.CodeAnalysis;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>
///     Maps a host record to Enom's host record, and an Enom host record back to the host's.
/// </summary>
/// <remarks>
///     Enom reports no TTL with its hosts, so a record read from the wire carries <see cref="UnreportedTtl" />; the
///     priority belongs to an MX record and only to one.
/// </remarks>
internal static class EnomHostMapper
{
    /// <summary>Zero — Enom reports no TTL with its hosts, so there is none to give back.</summary>
    public const int UnreportedTtl = 0;

    private const char RootDot = '.';

    /// <summary>Maps the host's record to Enom's, or refuses a record shape Enom has none of.</summary>
    public static bool TryToEnom(RegistrarDnsRecord record, [NotNullWhen(true)] out EnomHostRecord? converted)
    {
        // converted stays null on every false return.
        converted = null;

        EnomHostType? type = record.Type switch
        {
            RegistrarDnsRecordType.A => EnomHostType.A,
            RegistrarDnsRecordType.Aaaa => EnomHostType.Aaaa,
            RegistrarDnsRecordType.Cname => EnomHostType.Cname,
            RegistrarDnsRecordType.Mx => EnomHostType.Mx,
            RegistrarDnsRecordType.Txt => EnomHostType.Txt,
            _ => null
        };
        // Only these five types map. A blank host or value, or a negative priority, is refused.
        if (type is not { } kind
            || string.IsNullOrWhiteSpace(record.Host)
            || string.IsNullOrWhiteSpace(record.Value)
            || record.Priority is < 0) // a negative priority is refused, whatever the record type
            return false;

        string address = record.Value.Trim();

        // A CNAME or MX target of more than one label is made absolute with a trailing dot.
        if (kind is EnomHostType.Cname or EnomHostType.Mx && address.Contains(RootDot) && !address.EndsWith(RootDot))
            address += RootDot;

        // The priority is kept only for MX and dropped for every other type, even when set. An MX
        // with no priority passes null.
        converted = new EnomHostRecord(kind, record.Host.Trim(), address,
            kind is EnomHostType.Mx ? record.Priority : null);
        return true;
    }

    /// <summary>Maps an Enom host record to the host's record shape.</summary>
    public static RegistrarDnsRecord ToHost(EnomHostRecord record)
    {
        RegistrarDnsRecordType? type = record.Type switch
        {
            EnomHostType.A => RegistrarDnsRecordType.A,
            EnomHostType.Aaaa => RegistrarDnsRecordType.Aaaa,
            EnomHostType.Cname => RegistrarDnsRecordType.Cname,
            EnomHostType.Mx => RegistrarDnsRecordType.Mx,
            EnomHostType.Txt => RegistrarDnsRecordType.Txt,
            _ => null
        };
        if (type is not { } kind) return null!;

        // The first argument is always null. The TTL is UnreportedTtl. The address comes back as
        // stored, with any trailing dot still on it.
        return new RegistrarDnsRecord(null, kind, record.Name, record.Address, UnreportedTtl, record.Preference);
    }
}
