/*
 * Holds error message strings, one public static string per operation. Each field name is an
 * operation name followed by WebExceptionError, and most names line up with methods declared in
 * the proxy interfaces. For example, CancelOrderWebExceptionError pairs with
 * IOrderServiceProxy.CancelOrder.
 */
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.ServiceProxies.Contracts
{
    /// <summary>
    /// Static, so the messages are read without an instance. The fields are plain static rather
    /// than const or readonly, so an assignment anywhere replaces the text for every later reader
    /// in the same process.
    /// </summary>
    public static class ServiceProxyConstants
    {
        /// <summary>
        /// Fields run in alphabetical order of name, so a new message belongs at its alphabetical
        /// position.
        /// </summary>
        public static string AddPhysicalInventoryHardgoodDetailWebExceptionError = "Error adding physical inventory hardgood detail";
        /// <summary>
        /// The configuration messages here and below match IConfigurationServiceProxy methods by
        /// topic, though they drop its Retrieve prefix.
        /// </summary>
        public static string ApplicationConfigurationWebExceptionError = "Error retrieving application configuration";
        public static string AttachTagWebExceptionError = "Error attaching tag";
        public static string CancelOrderWebExceptionError = "Error cancelling order";
        public static string ConvertQuoteToInvoiceWebExceptionError = "Error converting quote to invoice";
        public static string CreateLocationFromStandardWebExceptionError = "Error creating location from standard";
        public static string CreateOrderWebExceptionError = "Error creating order";
        public static string CylinderConfigurationWebExceptionError = "Error retrieving cylinder configuration";
        public static string EmailFaxConfirmationWebExceptionError = "Error emailing/faxing order confirmation";
        public static string ExecutePreauthorizationWebExceptionError = "Error executing credit card preauthorization";
        /// <summary>
        /// Named FillCylinder, while the matching ICylindersServiceProxy method is just Fill, so
        /// searching by method name will not find it.
        /// </summary>
        public static string FillCylinderWebExceptionError = "Error filling cylinder";
        public static string GetCylinderWebExceptionError = "Error retrieving cylinder";
        public static string GetExactInventoryWebExceptionError = "Error retrieving exact inventory";
        /// <summary>
        /// Get-prefixed names sit beside Retrieve-prefixed ones. This field and
        /// RetrieveInventoryLocationsWebExceptionError hold identical text, as do
        /// InventoryInquiryWebExceptionError and RetrieveInventoryWebExceptionError, so the text
        /// alone does not show which field produced it.
        /// </summary>
        public static string GetInventoryLocationsWebExceptionError = "Error retrieving inventory locations";
        public static string GetLotWebExceptionError = "Error retrieving lot number";
        public static string GetMatchingInventoryWebExceptionError = "Error retrieving matching inventory";
        public static string GetOpenOrdersWebExceptionError = "Error retrieving open orders";
        public static string GetOrderCreditCardTransactionsWebExceptionError = "Error retrieving order credit card transactions";
        public static string GetOrderHistoryWebExceptionError = "Error retrieving order history";
        public static string GetOrderWebExceptionError = "Error retrieving order";
        public static string InitiateTransferWebExceptionError = "Error initiating warehouse transfer";
        public static string InventoryInquiryWebExceptionError = "Error retrieving inventory";
        /// <summary>
        /// Pairs with LoadTruck and, further down, UnloadTruckWebExceptionError with UnloadTruck,
        /// the two ITrucksServiceProxy calls sharing TruckLoadUnloadRequest.
        /// </summary>
        public static string LoadTruckWebExceptionError = "Error loading truck";
        /// <summary>
        /// Pairs with IReferenceDataServiceProxy.LockResource; UnlockResourceWebExceptionError
        /// below pairs with UnlockResource.
        /// </summary>
        public static string LockResourceWebExceptionError = "Error locking resource";
        public static string NotesConfigurationWebExceptionError = "Error retrieving notes configuration";
        public static string OrderConfigurationWebExceptionError = "Error retrieving order configuration";
        public static string PhysicalInventoryConfigurationWebExceptionError = "Error retrieving physical inventory configuration";
        public static string PriceTimsInventoryWebExceptionError = "Error pricing inventory";
        public static string PrintPickingTicketWebExceptionError = "Error printing picking ticket";
        public static string ProspectsConfigurationWebExceptionError = "Error retrieving prospects configuration";
        public static string ReceiveFromVendorWebExceptionError = "Error receiving cylinder from vendor";
        public static string ReplenishQuantitiesWebExceptionError = "Error replenishing quantities";
        public static string RequalifyWebExceptionError = "Error requalifying cylinder";
        public static string RetrieveBranchesWebExceptionError = "Error retrieving branches";
        public static string RetrieveCustomerPriceWebExceptionError = "Error retrieving customer price";
        public static string RetrieveFrontCounterOrdersWebExceptionError = "Error retrieving front counter orders";
        public static string RetrieveInventoryLocationsWebExceptionError = "Error retrieving inventory locations";
        public static string RetrieveInventoryWebExceptionError = "Error retrieving inventory";
        public static string RetrieveLocationsWebExceptionError = "Error retrieving locations";
        public static string RetrievePhysicalInventoryHardgoodListWebExceptionError = "Error retrieving physical inventory hardgood list";
        public static string RetrievePhysicalInventoryHardgoodWebExceptionError = "Error retrieving physical inventory hardgood";
        public static string RetrieveSalespeopleWebExceptionError = "Error retrieving salespeople";
        public static string RetrieveTerritoriesWebExceptionError = "Error retrieving territories";
        /// <summary>
        /// One message for each ITrucksServiceProxy retrieval. RetrieveTrucksWebExceptionError
        /// instead matches IConfigurationServiceProxy.RetrieveTrucks, which lists trucks rather
        /// than reading one.
        /// </summary>
        public static string RetrieveTruckBaseStockWebExceptionError = "Error retrieving truck base stock";
        public static string RetrieveTruckInventoryWebExceptionError = "Error retrieving truck inventory";
        public static string RetrieveTruckLocationWebExceptionError = "Error retrieving truck location";
        public static string RetrieveTruckOrdersWebExceptionError = "Error retrieving truck orders";
        public static string RetrieveTrucksWebExceptionError = "Error retrieving trucks";
        public static string SaveReceiptMarkupWebExceptionError = "Error saving receipt markup";
        /// <summary>
        /// Matches IAccountsServiceProxy.SearchCustomers, which takes a Customer model and returns
        /// a list.
        /// </summary>
        public static string SearchCustomersWebExceptionError = "Error searching customers";
        public static string SearchTimsInventoryWebExceptionError = "Error searching inventory";
        public static string SearchVendorsWebExceptionError = "Error searching vendors";
        public static string ShipToVendorWebExceptionError = "Error shipping cylinder to vendor";
        /// <summary>
        /// Named TaxCodes rather than after the method RetrieveTaxCodes, so searching by method
        /// name will not find it.
        /// </summary>
        public static string TaxCodesWebExceptionError = "Error retrieving tax codes";
        public static string TransferWebExceptionError = "Error transferring cylinder";
        public static string TransitionWebExceptionError = "Error transition cylinder";
        public static string UnloadTruckWebExceptionError = "Error unloading truck";
        public static string UnlockResourceWebExceptionError = "Error unlocking resource";
        public static string UpdateCylinderWebExceptionError = "Error updating tag";
        public static string UpdateOrderHeaderStatusWebExceptionError = "Error updating order header mobile status";
        public static string UpdateOrderWebExceptionError = "Error updating order";
        public static string UpdatePhysicalInventoryHardgoodDetailWebExceptionError = "Error updating physical inventory hardgood detail";
    }
}
