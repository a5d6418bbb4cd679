using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;

namespace Renrelia.Hostpanel.Plugins.Enom.Application;

/// <summary>
/// Hosts span two eNom calls: the zone's registered nameservers decide
/// whether eNom's host records are the ones that answer, and the hosts are
/// read and written under that nameserver context. The nameservers resolve
/// first so a domain still on custom nameservers is refused up front
/// - a DNS field list is not offered for a domain whose writes would land
/// unseen.
/// </summary>
internal sealed class EnomHostOperations
{
    private readonly IEnomNameserverApi _nameservers;
    private readonly IEnomHostApi _hosts;

    public EnomHostOperations(IEnomNameserverApi nameservers, IEnomHostApi hosts)
    {
        _nameservers = nameservers;
        _hosts = hosts;
    }

    /// <summary>
    /// Hosts the mapper cannot render come back null and OfType drops them, so one unreadable host
    /// leaves the rest of the list intact instead of failing the read.
    /// </summary>
    public async Task<ValueResult<IReadOnlyList<RegistrarDnsRecord>,
            RegistrarRefusalReason>> GetDnsRecordsAsync(
        RegistrarDomainContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain,
                out var target, out var fault))
        {
            return EnomResults.Fault<IReadOnlyList<RegistrarDnsRecord>>(fault);
        }

        var loaded = await LoadAsync(target, ct);
        return loaded.Records is { } records
            ? ValueResult<IReadOnlyList<RegistrarDnsRecord>, RegistrarRefusalReason>.Done(
                records.Select(EnomHostMapper.ToHost).OfType<RegistrarDnsRecord>().ToList())
            : loaded.ToValue<IReadOnlyList<RegistrarDnsRecord>>();
    }

    public async Task<OperationResult<RegistrarRefusalReason>> AddDnsRecordAsync(
        RegistrarDnsRecordContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain,
                out var target, out var fault))
        {
            return EnomResults.Fault(fault);
        }

        // The record is mapped before anything is loaded, so an unwritable record is refused
        // without any eNom call.
        if (!EnomHostMapper.TryToEnom(context.Record, out var added))
        {
            return Unwritable(context.Record);
        }

        var loaded = await LoadAsync(target, ct);
        if (loaded.Records is not { } records)
        {
            return loaded.ToAction();
        }

        // A matching record already present makes the add already done, so a retried add never
        // writes a duplicate.
        if (records.Any(added.Matches))
        {
            return OperationResult<RegistrarRefusalReason>.AlreadyDone();
        }

        // The whole host list is sent, not just the new record: the loaded records plus the added
        // one, in their loaded order.
        return await WriteAsync(target, [.. records, added], ct);
    }

    public async Task<OperationResult<RegistrarRefusalReason>> UpdateDnsRecordAsync(
        RegistrarDnsRecordUpdateContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain,
                out var target, out var fault))
        {
            return EnomResults.Fault(fault);
        }

        if (!EnomHostMapper.TryToEnom(context.Updated, out var updated))
        {
            return Unwritable(context.Updated);
        }

        var loaded = await LoadAsync(target, ct);
        if (loaded.Records is not { } records)
        {
            return loaded.ToAction();
        }

        // A current record that cannot be mapped gets index -1 and is handled the same as one not
        // found.
        var index = EnomHostMapper.TryToEnom(context.Current, out var current)
            ? records.ToList().FindIndex(current.Matches)
            : -1;
        if (index < 0)
        {
            // The stale record may already be gone; the updated one being
            // present makes the edit a success.
            return records.Any(updated.Matches)
                ? OperationResult<RegistrarRefusalReason>.AlreadyDone()
                : OperationResult<RegistrarRefusalReason>.NotFound();
        }

        // An edit that changes nothing against the stored record is already done and skips the
        // write.
        if (records[index].Matches(updated))
        {
            return OperationResult<RegistrarRefusalReason>.AlreadyDone();
        }

        // Only the first match found by FindIndex is replaced. The other records keep their
        // position.
        var replaced = records.ToList();
        replaced[index] = updated;
        return await WriteAsync(target, replaced, ct);
    }

    public async Task<OperationResult<RegistrarRefusalReason>> DeleteDnsRecordAsync(
        RegistrarDnsRecordRemovalContext context, CancellationToken ct)
    {
        if (!EnomTargets.TryResolve(context.Connection, context.Domain,
                out var target, out var fault))
        {
            return EnomResults.Fault(fault);
        }

        if (!EnomHostMapper.TryToEnom(context.Record, out var removed))
        {
            return Unwritable(context.Record);
        }

        var loaded = await LoadAsync(target, ct);
        if (loaded.Records is not { } records)
        {
            return loaded.ToAction();
        }

        // Every record that matches is removed, not just the first one.
        var remaining = records.Where(record => !record.Matches(removed)).ToList();
        // The record already being gone is the caller's goal, not an error.
        return remaining.Count == records.Count
            ? OperationResult<RegistrarRefusalReason>.AlreadyDone()
            : await WriteAsync(target, remaining, ct);
    }

    /// <summary>
    /// The zone's nameserver context and current host records. Hosts are only
    /// read under the domain's own nameservers: record edits written while
    /// the domain delegates elsewhere are invisible to those servers.
    /// </summary>
    private async Task<EnomZoneLoad> LoadAsync(EnomTarget target, CancellationToken ct)
    {
        // Nameservers are read first. A read failure or foreign DNS returns before any host read,
        // so no write is built from hosts that the domain's servers do not answer.
        if (!(await _nameservers.GetNameserversAsync(
            target.Account, target.Name, ct)).Succeeded(
                out var nameservers, out var nsFault))
        {
            return EnomZoneLoad.Failed(nsFault);
        }

        if (!nameservers.UsesEnomDns)
        {
            return EnomZoneLoad.NotHosted();
        }

        return (await _hosts.GetHostsAsync(target.Account, target.Name, ct)).Succeeded(
            out var records, out var fault)
            ? EnomZoneLoad.Loaded(records)
            : EnomZoneLoad.Failed(fault);
    }

    private async Task<OperationResult<RegistrarRefusalReason>> WriteAsync(
        EnomTarget target, IReadOnlyList<EnomHostRecord> records, CancellationToken ct)
    {
        // The limit is checked before the call. For example, 50 stored hosts plus one added makes
        // 51, which is refused as InvalidDnsRecord and nothing is sent.
        if (records.Count > EnomLimits.MaxHostRecords)
        {
            return OperationResult<RegistrarRefusalReason>.Refused(
                RegistrarRefusalReason.InvalidDnsRecord);
        }

        return (await _hosts.SetHostsAsync(
            target.Account, target.Name, records, ct)).Succeeded(out var fault)
            ? OperationResult<RegistrarRefusalReason>.Done()
            : EnomResults.Failure(fault, RegistrarRefusalReason.InvalidDnsRecord);
    }

    /// <summary>
    /// A record eNom's host set cannot hold - a DNS URL forward, or a value
    /// the adapter's parsing did not map - is refused, never silently dropped.
    /// </summary>
    private static OperationResult<RegistrarRefusalReason> Unwritable(
        RegistrarDnsRecord record) => record.Type is RegistrarDnsRecordType.DnsUrlForward
        or RegistrarDnsRecordType.DynamicDns
            ? OperationResult<RegistrarRefusalReason>.NotSupported()
            : OperationResult<RegistrarRefusalReason>.Refused(
                RegistrarRefusalReason.InvalidDnsRecord);
}
