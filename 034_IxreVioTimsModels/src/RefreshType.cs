namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Starts at 1 and is used as a dictionary key on Truck, so renumbering breaks stored keys.
    /// </summary>
    public enum RefreshType
    {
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
        RefreshTypeTruckBaseStock
    }
}
