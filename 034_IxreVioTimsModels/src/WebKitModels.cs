/*
 * Declares message classes. Most are empty subclasses of BaseListRefreshMessage or
 * BasePaginatedRefreshMessage that fix the item type, so each refresh has a distinct type; the
 * rest carry a mode change, a customer or a contract price, or carry no data.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.RefreshData;
using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// The paginated base takes the message class itself as its first type argument.
    /// </summary>
    public class ArDocumentsRefreshedMessage : BasePaginatedRefreshMessage<ArDocumentsRefreshedMessage, CustomerArDocument>
    {
    }

    public class AutoPayRefreshMessage : BaseListRefreshMessage<CustomerAutoPay>
    {
    }

    public class ChangeAttachTagsModeMessage
    {
        public ApplicationSubModeType Mode { get; set; }
    }

    public class ChangeModeMessage
    {
        public Cylinder Cylinder { get; set; }
        public ApplicationModeType Mode { get; set; }

        public bool ResetDetailPage { get; set; }
    }

    public class ContractPriceUpdatedMessage
    {
        public Guid ContractId { get; set; }
        public decimal ListPrice { get; set; }
    }

    public class CustomerContractsRefreshedMessage : BaseListRefreshMessage<CustomerContracts>
    {
    }

    public class CustomersRefreshedMessage : BaseListRefreshMessage<Customer>
    {
    }

    /// <summary>
    /// Nests a cylinder list refresh inside the balance-summary refresh; nothing here creates it,
    /// so it stays null unless assigned.
    /// </summary>
    public class CylinderBalanceSummaryRefreshedMessage : BaseListRefreshMessage<CylinderBalanceSummary>
    {
        public CylindersRefreshMessage CylindersRefreshMessage { get; set; }
    }

    public class CylindersRefreshMessage : BaseListRefreshMessage<Cylinder>
    {
    }

    /// <summary>
    /// Same base and item type as CustomersRefreshedMessage; only the class differs, which keeps
    /// the two messages distinct.
    /// </summary>
    public class FullCustomerRefreshMessage : BaseListRefreshMessage<Customer>
    {
    }

    /// <summary>
    /// Carries no data; the type alone is the message.
    /// </summary>
    public class InvalidPriceMessage
    {
    }

    public class IosBackgroundOperationMessage
    {
    }

    public class NotesRefreshedMessage : BaseListRefreshMessage<Note>
    {
    }

    public class OrderHistoryRefreshedMessage : BaseListRefreshMessage<OrderHistory>
    {
    }

    public class OrdersRefreshedMessage : BasePaginatedRefreshMessage<OrdersRefreshedMessage, Order>
    {
    }

    /// <summary>
    /// This class and the next share base and item type and differ only by name.
    /// </summary>
    public class PhysicalInventoryHardgoodListRefreshMessage : BaseListRefreshMessage<PhysicalInventoryHardgood>
    {
    }

    public class PhysicalInventoryHardgoodRefreshMessage : BaseListRefreshMessage<PhysicalInventoryHardgood>
    {
    }

    /// <summary>
    /// Its list item type is PriceResponse, with a single CustomerPrice carried beside it.
    /// </summary>
    public class PriceRefreshedMessage : BaseListRefreshMessage<PriceResponse>
    {
        public CustomerPrice CustomerPrice { get; set; }
    }

    /// <summary>
    /// Uses Note as its item type, like NotesRefreshedMessage.
    /// </summary>
    public class TasksRefreshedMessage : BaseListRefreshMessage<Note>
    {
    }

    public class TruckBaseStockRefreshedMessage : BaseListRefreshMessage<TruckBaseStockInventoryItem>
    {
    }

    public class TruckOrdersRefreshedMessage : BaseListRefreshMessage<TruckOrder>
    {
    }

    public class TruckLocationRefreshedMessage : BaseListRefreshMessage<TruckLocation>
    {
    }

    public class TruckInventoryRefreshedMessage : BaseListRefreshMessage<Inventory>
    {
        /// <summary>
        /// Creates the nested truck orders message at construction, so it is non-null from the
        /// start, unlike the nested cylinders message in CylinderBalanceSummaryRefreshedMessage.
        /// </summary>
        public TruckInventoryRefreshedMessage()
        {
            TruckOrdersRefreshedMessage = new TruckOrdersRefreshedMessage();
        }
        public TruckOrdersRefreshedMessage TruckOrdersRefreshedMessage { get; set; }
    }

    public class UpdateSalespersonMessage
    {
    }

    public class ViewCustomerAddressMessage
    {
        public Customer Customer { get; set; }
    }
}
