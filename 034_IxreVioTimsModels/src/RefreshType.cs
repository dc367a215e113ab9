/*
 * Identifies kinds of data refresh, numbered from 1 so zero matches none; Truck keys its refresh
 * flags and dates by these values.
 */
namespace IxreVio.Tims.Models
{
    public enum RefreshType
    {
        /// <summary>
        /// Values count up from 1 in declaration order, so RefreshTypeOrders is 5 and
        /// RefreshTypeTruckBaseStock 13; inserting a member renumbers everything after it.
        /// </summary>
        RefreshTypeTasks = 1,
        RefreshTypeNotes,
        RefreshTypeOrderHistory,
        RefreshTypeArDocuments,
        RefreshTypeOrders,
        RefreshTypeCylinderBalanceSummaries,
        RefreshTypeAutoPays,
        RetrieveCustomerContracts,
        RefreshCustomerInteractionHistory,
        RefreshCylinders,
        RefreshLocation,
        RefreshInventory,
        RefreshTypeTruckBaseStock,
        Prospect,
        WarehouseCustomer,
        // The ones below only choose a refresh strategy in DataSynchronizationManager.
        App, PriceGroup, LookupsGeneral, PriceReason, ImageConfiguration, EisReasonsAppliesTo, RouteControl, InvoiceReason,
        Customer, Promo, PromoFutures, PromoHistory
    }
}
