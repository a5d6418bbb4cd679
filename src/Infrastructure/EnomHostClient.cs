using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>The host-records subsystem of Enom:
/// • GetHosts — the host sections (name, type, address, mxpref); an unknown record type is a fault of this parse,
///   never a record dropped silently.
/// • SetHosts — the numbered HostName/RecordType/Address (and MXPref where set) entries; the submitted records
///   replace the zone, so an empty sequence clears it.</summary>
internal sealed class EnomHostClient : IEnomHostApi
{
    private readonly EnomTransport _transport;

    public EnomHostClient(EnomTransport transport) => _transport = transport;

    public async Task<EnomAnswer<IReadOnlyList<EnomHostRecord>>> GetHostsAsync(EnomAccount account, EnomDomainName name, CancellationToken ct)
    {
        var envelope = await _transport.SendAsync(account, EnomCommand.GetHosts, EnomQueries.For(name), ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<IReadOnlyList<EnomHostRecord>>.Failed(failure);
        }

        var records = new List<EnomHostRecord>();
        foreach (var section in envelope.Body.Sections("host"))
        {
            // An unknown type throws rather than being skipped. SetHosts replaces the whole zone,
            // so a list read here that silently lost a record would delete it when written back.
            if (!EnomWireNames.TryHostType(section.RequiredText("type"), out var type))
            {
                throw new EnomApiException(EnomApiFault.UnknownValue, EnomCommand.GetHosts);
            }

            // mxpref is read only for MX records; every other type gets a null preference even if
            // its section carries one.
            records.Add(new EnomHostRecord(type, section.RequiredText("name"), section.RequiredText("address"),
                type == EnomHostType.Mx ? section.Integer("mxpref") : null));
        }

        return EnomAnswer<IReadOnlyList<EnomHostRecord>>.Ok(records);
    }

    public async Task<EnomAnswer> SetHostsAsync(EnomAccount account, EnomDomainName name, IReadOnlyList<EnomHostRecord> records, CancellationToken ct)
    {
        var query = EnomQueries.For(name);
        for (var i = 0; i < records.Count; i++)
        {
            // Entries are base-one: records[0] becomes HostName1, RecordType1 and Address1.
            var index = i + 1;
            query.Add(EnomQueries.Numbered("HostName", index), records[i].Name).Add(EnomQueries.Numbered("RecordType", index), EnomWireNames.HostType(records[i].Type))
                .Add(EnomQueries.Numbered("Address", index), records[i].Address);
            // MXPref is added only where a preference is set, so its numbers can skip: an A record
            // at 1 and an MX at 2 send MXPref2 with no MXPref1.
            if (records[i].Preference is { } preference)
            {
                query.Add(EnomQueries.Numbered("MXPref", index), preference);
            }
        }

        // The submitted list replaces the zone; an empty list clears every host record.
        var envelope = await _transport.SendAsync(account, EnomCommand.SetHosts, query, ct);
        return envelope.Failure is { } failure ? EnomAnswer.Failed(failure) : EnomAnswer.Ok();
    }
}
