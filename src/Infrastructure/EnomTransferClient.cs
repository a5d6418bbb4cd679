/*
 * Sends transfer commands through the shared transport: placing an order, listing or cancelling a
 * name's orders, and requesting its authorisation code. Each method sends one command and turns a
 * failure in the reply envelope into a failed answer before reading anything else. Only order
 * creation and listing read the reply body, and both throw EnomApiException, rather than returning
 * a failure, when a field they need is absent or unreadable.
 */
using Renrelia.Hostpanel.Plugins.Enom.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Enom.Domain;
using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Infrastructure;

/// <summary>
/// Transfer commands. A transfer order carries the registrant contact, the other roles and
/// any extended attributes of the name.
/// </summary>
internal sealed class EnomTransferClient : IEnomTransferApi
{
    /// <summary>A transfer order carries a single domain.</summary>
    private const int DomainsPerOrder = 1;

    private readonly EnomTransport _transport;

    public EnomTransferClient(EnomTransport transport)
    {
        _transport = transport;
    }

    public async Task<EnomAnswer> CreateAsync(EnomAccount account, EnomTransferPurchase transfer, CancellationToken ct)
    {
        // The numbered keys SLD1, TLD1 and AuthInfo1 describe the first and only domain, matching
        // a DomainCount of one, and Lock is sent as true.
        var query = new EnomQuery()
            .Add("OrderType", "Autoverification")
            .Add("DomainCount", DomainsPerOrder)
            .Add("SLD1", transfer.Name.Sld)
            .Add("TLD1", transfer.Name.Tld)
            .Add("AuthInfo1", transfer.AuthorizationCode)
            .AddFlag("Lock", true);
        // The query each helper returns is kept. Without these reassignments the contact, roles
        // and attributes would not reach the request.
        query = EnomQueries.AddContact(query, "Registrant", transfer.Registrant);
        query = EnomQueries.AddRoles(query, transfer.Roles);
        query = EnomQueries.AddExtendedAttributes(query, transfer.ExtendedAttributes);
        var envelope = await _transport.SendAsync(account, EnomCommand.TpCreateOrder, query, ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer.Failed(failure);
        }

        // The order id is read only to insist that it is there. RequiredNumber throws Malformed
        // when it is missing and UnknownValue when it is not plain digits, so a reply without a
        // usable id never becomes Ok.
        envelope.Body.RequiredNumber("transferorderid");
        return EnomAnswer.Ok();
    }

    /// <summary>
    /// Existing transfer orders for one name, in the order eNom lists them.
    /// </summary>
    public async Task<EnomAnswer<IReadOnlyList<EnomTransferOrder>>> GetOrdersAsync(EnomAccount account, EnomDomainName name, CancellationToken ct)
    {
        var envelope = await _transport.SendAsync(account, EnomCommand.TpGetOrdersByDomain, EnomQueries.For(name), ct);
        if (envelope.Failure is { } failure)
        {
            return EnomAnswer<IReadOnlyList<EnomTransferOrder>>.Failed(failure);
        }

        var orders = new List<EnomTransferOrder>();
        foreach (var entry in envelope.Body.Sections("TransferOrder"))
        {
            // The status number is narrowed to int and cast to the enum. A value with no defined
            // member, such as 99 if the enum declares none, throws UnknownValue instead of
            // yielding an order.
            var status = (EnomTransferStatus)(int)entry.RequiredNumber("statusid");
            if (!Enum.IsDefined(status))
            {
                throw new EnomApiException(EnomApiFault.UnknownValue, EnomCommand.TpGetOrdersByDomain);
            }

            orders.Add(new EnomTransferOrder(entry.RequiredNumber("transferorderid"), status));
        }

        return EnomAnswer<IReadOnlyList<EnomTransferOrder>>.Ok(orders);
    }

    public async Task<EnomAnswer> CancelAsync(EnomAccount account, long orderId, CancellationToken ct)
    {
        // Invariant culture writes the id as plain digits, with no culture-specific formatting.
        var query = new EnomQuery().Add("TransferOrderID", orderId.ToString(System.Globalization.CultureInfo.InvariantCulture));
        return (await _transport.SendAsync(account, EnomCommand.TpCancelOrder, query, ct)).Failure is { } failure
            ? EnomAnswer.Failed(failure)
            : EnomAnswer.Ok();
    }

    /// <summary>
    /// Asks eNom to e-mail the authorisation code of the name to its owner. Any failure surfaces.
    /// </summary>
    public async Task<EnomAnswer> SendAuthorizationAsync(EnomAccount account, EnomDomainName name, CancellationToken ct)
    {
        var query = EnomQueries.For(name).Add("EmailEPP", "True").Add("RunSynchAutoInfo", "True");
        return (await _transport.SendAsync(account, EnomCommand.SynchAuthInfo, query, ct)).Failure is { } failure
            ? EnomAnswer.Failed(failure)
            : EnomAnswer.Ok();
    }
}
