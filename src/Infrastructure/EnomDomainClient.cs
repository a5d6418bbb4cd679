/*
 * Wraps each eNom domain operation as one request and maps the reply into a typed answer. Every
 * method builds an EnomQuery, sends it through the shared EnomTransport with its EnomCommand, and
 * returns a Failed answer as soon as the envelope carries a failure, before it reads the body.
 * Only after that check does it read the body through EnomReader. A reply that succeeds at the
 * transport level but lacks an expected status, code or field becomes an EnomApiException with the
 * Malformed fault and the command that was sent. The transport is the only state the methods
 * share.
 */
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>Implements <see cref="IEnomDomainApi"/> over the eNom wire format.</summary>
internal sealed class EnomDomainClient : IEnomDomainApi
{
    /// <summary>An eNom-encoded attribute requires a value when <c>Required</c> is <c>1</c>.</summary>
    private const long RequiredAttribute = 1;

    /// <summary>
    /// Every call goes through this one transport; the client keeps no other state between calls.
    /// </summary>
    private readonly EnomTransport _transport;

    /// <summary>Creates a client over the shared transport.</summary>
    /// <param name="transport">The transport.</param>
    public EnomDomainClient(EnomTransport transport)
    {
        _transport = transport;
    }

    /// <inheritdoc />
    public async Task<EnomAnswer<EnomAvailability>> CheckAsync(
        EnomAccount account,
        EnomDomainName name,
        CancellationToken ct)
    {
        // IncludeProperties asks for the Properties section that is read further down for the
        // privacy flag and year limits.
        EnomQuery query = EnomQueries.For(name).Add("Version", 2).AddFlag("IncludeProperties", true);
        EnomEnvelope envelope = await _transport.SendAsync(account, EnomCommand.Check, query, ct);
        // A transport failure is returned as a value instead of thrown, so the caller can tell a
        // rejected request from a reply it could not read.
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<EnomAvailability>.Failed(failure);
        }

        EnomReader domain = envelope.Body.RequiredSection("Domains", "Domain");
        // Flag yields a nullable bool, so comparing with true treats a missing flag as not
        // premium; any one of the three flags is enough.
        bool isPremium = domain.Flag("IsPremium") == true || domain.Flag("IsPlatinum") == true
                         || domain.Flag("IsEAP") == true;

        // RRP code 210 is the only code that yields a free name, and with any premium flag it
        // becomes NotOffered instead of Available. 211 is taken, and every other code
        // throws rather than guessing a status.
        EnomNameStatus status = domain.RequiredNumber("RRPCode") switch
        {
            EnomRrpCodes.NameAvailable => isPremium ? EnomNameStatus.NotOffered : EnomNameStatus.Available,
            EnomRrpCodes.NameNotAvailable => EnomNameStatus.Registered,
            _ => throw new EnomApiException(EnomApiFault.Malformed, EnomCommand.Check)
        };

        // Properties is optional: without it, AllowWPPS is false and both limits come from
        // EnomLimits. For example, if only MaxRegYear is present with 5, the result is
        // EnomLimits.MinYears and 5.
        EnomReader? properties = domain.Section("Properties");
        return EnomAnswer<EnomAvailability>.Ok(new EnomAvailability(
            status,
            properties?.Flag("AllowWPPS") == true,
            properties?.Integer("MinRegYear") ?? EnomLimits.MinYears,
            properties?.Integer("MaxRegYear") ?? EnomLimits.MaxYears));
    }

    /// <inheritdoc />
    public async Task<EnomAnswer<EnomDomainInfo>> GetInfoAsync(
        EnomAccount account,
        EnomDomainName name,
        CancellationToken ct)
    {
        EnomEnvelope envelope = await _transport.SendAsync(account, EnomCommand.GetDomainInfo, EnomQueries.For(name), ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<EnomDomainInfo>.Failed(failure);
        }

        EnomReader status = envelope.Body.RequiredSection("GetDomainInfo", "status");
        // The comparison ignores case, so "registered" also passes, but any other status throws
        // Malformed even though the request itself succeeded.
        if (!string.Equals(status.RequiredText("registrationstatus"), "Registered", StringComparison.OrdinalIgnoreCase))
        {
            throw new EnomApiException(EnomApiFault.Malformed, EnomCommand.GetDomainInfo);
        }

        // The expiration date is required here, so a registered name that has no expiration field
        // does not produce an answer.
        return EnomAnswer<EnomDomainInfo>.Ok(new EnomDomainInfo(status.RequiredDate("expiration")));
    }

    /// <inheritdoc />
    public async Task<EnomAnswer<EnomRegistrationState>> GetRegistrationAsync(
        EnomAccount account,
        EnomDomainName name,
        CancellationToken ct)
    {
        // Holding the command in a constant keeps the sent command and the one reported in the
        // exception the same.
        const EnomCommand command = EnomCommand.GetRegistrationStatus;
        EnomEnvelope envelope = await _transport.SendAsync(account, command, EnomQueries.For(name), ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<EnomRegistrationState>.Failed(failure);
        }

        // A missing or unrecognised registrationstatus text fails the mapping and is reported as
        // Malformed, rather than falling back to a default status.
        if (!EnomWireNames.TryRegistrationStatus(envelope.Body.Text("registrationstatus"), out EnomRegistrationStatus status))
        {
            throw new EnomApiException(EnomApiFault.Malformed, command);
        }

        return EnomAnswer<EnomRegistrationState>.Ok(new EnomRegistrationState(status));
    }

    /// <inheritdoc />
    public async Task<EnomAnswer<EnomOrder>> PurchaseAsync(
        EnomAccount account,
        EnomPurchase purchase,
        CancellationToken ct)
    {
        // Queuing and registrar unlocking are always switched off on purchase; only the renew flag
        // follows the caller's setting.
        EnomQuery query = EnomQueries.For(purchase.Name)
            .Add("NumYears", purchase.Years)
            .AddFlag("AllowQueuing", false)
            .AddFlag("UnlockRegistrar", false)
            .AddFlag("RenewName", purchase.AutoRenew);

        // Each helper returns the query, which is reassigned so that the registrant, role contacts
        // and extended attributes all end up in the one request.
        query = EnomQueries.AddContact(query, "Registrant", purchase.Registrant);
        query = EnomQueries.AddRoles(query, purchase.Roles);
        query = EnomQueries.AddExtendedAttributes(query, purchase.ExtendedAttributes);

        // With no nameservers, the request asks for the default DNS instead of sending numbered
        // entries.
        if (purchase.Nameservers.Count == 0)
        {
            query.Add("UseDNS", "default");
        }

        // Nameservers are numbered from 1, so a list of two is sent as NS1 and NS2, in list order.
        for (int i = 0; i < purchase.Nameservers.Count; i++)
        {
            query.Add(EnomQueries.Numbered("NS", 1 + i), purchase.Nameservers[i]);
        }

        EnomEnvelope envelope = await _transport.SendAsync(account, EnomCommand.Purchase, query, ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<EnomOrder>.Failed(failure);
        }

        // A purchase counts only when the RRP code is Success and the OrderStatus text maps to a
        // known status; a failure on either condition is Malformed.
        if (envelope.RrpCode != EnomRrpCodes.Success || !EnomWireNames.TryOrderStatus(envelope.Body.Text("OrderStatus"), out EnomOrderStatus status))
        {
            throw new EnomApiException(EnomApiFault.Malformed, EnomCommand.Purchase);
        }

        // The expiry date is optional and stays null when DomainInfo or RegistryExpDate is
        // missing.
        return EnomAnswer<EnomOrder>.Ok(new EnomOrder(status, envelope.Body.Section("DomainInfo")?.Date("RegistryExpDate")));
    }

    /// <inheritdoc />
    public async Task<EnomAnswer<EnomExtension>> ExtendAsync(
        EnomAccount account,
        EnomDomainName name,
        int years,
        CancellationToken ct)
    {
        // The year count is sent as given, without a range check against the limits reported by
        // CheckAsync.
        EnomQuery query = EnomQueries.For(name).Add("NumYears", years);
        EnomEnvelope envelope = await _transport.SendAsync(account, EnomCommand.Extend, query, ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<EnomExtension>.Failed(failure);
        }

        // Any RRP code other than Success is treated as an unreadable reply, even when the
        // envelope carries no failure.
        if (envelope.RrpCode != EnomRrpCodes.Success)
        {
            throw new EnomApiException(EnomApiFault.Malformed, EnomCommand.Extend);
        }

        return EnomAnswer<EnomExtension>.Ok(new EnomExtension(envelope.Body.Section("DomainInfo")?.Date("RegistryExpDate")));
    }

    /// <inheritdoc />
    public async Task<EnomAnswer<IReadOnlyList<EnomExtendedAttribute>>> GetExtendedAttributesAsync(
        EnomAccount account,
        EnomDomainName name,
        CancellationToken ct)
    {
        // Only the TLD is sent, so the attribute list describes the TLD and not the particular
        // name.
        EnomQuery query = new EnomQuery().Add("TLD", name.Tld);
        EnomEnvelope envelope = await _transport.SendAsync(account, EnomCommand.GetExtAttributes, query, ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<IReadOnlyList<EnomExtendedAttribute>>.Failed(failure);
        }

        // When there is no Attributes section, the call succeeds with an empty list.
        List<EnomExtendedAttribute> attributes = [];
        EnomReader? section = envelope.Body.Section("Attributes");
        if (section is not null)
        {
            foreach (EnomReader item in section.Sections("Attribute"))
            {
                // A missing Options section gives a null list, which becomes empty below; every
                // Option that is present must carry a Value.
                List<string>? options = item.Section("Options")?.Sections("Option").Select(option => option.RequiredText("Value")).ToList();
                // Only a Required value equal to 1 marks the attribute as required; a missing or
                // different value makes it optional.
                attributes.Add(new EnomExtendedAttribute(item.RequiredText("Name"), item.Number("Required") == RequiredAttribute, options ?? []));
            }
        }

        return EnomAnswer<IReadOnlyList<EnomExtendedAttribute>>.Ok(attributes);
    }

    /// <inheritdoc />
    public async Task<EnomAnswer<EnomFlag>> GetRegistrarLockAsync(
        EnomAccount account,
        EnomDomainName name,
        CancellationToken ct)
    {
        // The lock state must be present as reg-lock; unlike the read below, there is no second
        // field to fall back on.
        EnomEnvelope envelope = await _transport.SendAsync(account, EnomCommand.GetRegLock, EnomQueries.For(name), ct);
        return envelope.Failure is { } failure
            ? EnomAnswer<EnomFlag>.Failed(failure)
            : EnomAnswer<EnomFlag>.Ok(new EnomFlag(envelope.Body.RequiredFlag("reg-lock")));
    }

    /// <inheritdoc />
    public async Task<EnomAnswer> SetRegistrarLockAsync(
        EnomAccount account,
        EnomDomainName name,
        bool locked,
        CancellationToken ct)
    {
        // The wire flag is the inverse of the argument: locking sends UnlockRegistrar false.
        EnomQuery query = EnomQueries.For(name).AddFlag("UnlockRegistrar", !locked);
        EnomEnvelope envelope = await _transport.SendAsync(account, EnomCommand.SetRegLock, query, ct);
        // A successful reply body is not read; the absence of a failure is taken as success.
        return envelope.Failure is { } failure ? EnomAnswer.Failed(failure) : EnomAnswer.Ok();
    }

    /// <inheritdoc />
    public async Task<EnomAnswer<EnomFlag>> GetAutoRenewAsync(
        EnomAccount account,
        EnomDomainName name,
        CancellationToken ct)
    {
        EnomEnvelope envelope = await _transport.SendAsync(account, EnomCommand.GetRenew, EnomQueries.For(name), ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<EnomFlag>.Failed(failure);
        }

        // Two answer shapes exist; either one is conclusive.
        bool? enabled = envelope.Body.Flag("auto-renew");
        // When both fields are present, auto-renew wins; RenewName is read, and required, only
        // when auto-renew is missing.
        return EnomAnswer<EnomFlag>.Ok(new EnomFlag(enabled ?? envelope.Body.RequiredFlag("RenewName")));
    }

    /// <inheritdoc />
    public async Task<EnomAnswer> SetAutoRenewAsync(
        EnomAccount account,
        EnomDomainName name,
        bool enabled,
        CancellationToken ct)
    {
        // The write uses RenewFlag, while the read accepts auto-renew or RenewName.
        EnomQuery query = EnomQueries.For(name).AddFlag("RenewFlag", enabled);
        EnomEnvelope envelope = await _transport.SendAsync(account, EnomCommand.SetRenew, query, ct);
        return envelope.Failure is { } failure ? EnomAnswer.Failed(failure) : EnomAnswer.Ok();
    }

    /// <inheritdoc />
    public async Task<EnomAnswer<EnomBalance>> GetBalanceAsync(EnomAccount account, CancellationToken ct)
    {
        // The balance request sends no parameters beyond what the transport adds for the account.
        EnomEnvelope envelope = await _transport.SendAsync(account, EnomCommand.GetBalance, new EnomQuery(), ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<EnomBalance>.Failed(failure);
        }

        // The balance is read as the integer DomainCount. When that field is absent the call
        // throws Malformed rather than reporting zero.
        int? remaining = envelope.Body.Integer("DomainCount");
        return remaining is null
            ? throw new EnomApiException(EnomApiFault.Malformed, EnomCommand.GetBalance)
            : EnomAnswer<EnomBalance>.Ok(new EnomBalance(remaining.Value));
    }
}
