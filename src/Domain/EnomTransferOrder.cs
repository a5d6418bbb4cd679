using Renrelia.Hostpanel.Plugins.Enom.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Enom.Domain;

/// <summary>One in-progress transfer order, as GetTransferOrders reports it.</summary>
/// <param name="Id">the order's handle — PE_TransferOrderID — which GetTransferStatus keys on</param>
/// <param name="Status">the read-time classification of the registry's verdict</param>
internal sealed record EnomTransferOrder(long Id, EnomTransferStatus Status);
