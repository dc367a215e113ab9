using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.MobileService;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxreVio.Tims.MobileService
{
    /// <summary>
    /// Represents the abstract basse class for all mobile services adapters.
    /// </summary>
    public abstract class MobileServiceAdapterBase : BaseTimsMobileServiceAdapter, IMobileServiceAdapter
    {
        #region Constructors

        /// <summary>
        /// Creates a mobile services adapter base object.
        /// </summary>
        protected MobileServiceAdapterBase()
        {
        }

        #endregion

        /// <summary>
        /// Adds a new physical inventory hardgood detail record.
        /// </summary>
        /// <param name="detail">The physical inventory hardgood detail to add.</param>
        /// <returns>Returns the updated physical inventory hardgood detail.</returns>
        public abstract Task<ApiResult<PhysicalInventoryHardgoodDetail>> AddPhysicalInventoryHardgoodDetail(
            PhysicalInventoryHardgoodDetail detail);

        /// <summary>
        /// Attach a cylinder with an RFID tag.
        /// </summary>
        /// <param name="cylinder">The cylinder we are attaching with a tag.</param>
        /// <returns>Returns the cylinder data.</returns>
        public abstract Task<ApiResult<Cylinder>> AttachTag(Cylinder cylinder);

        /// <summary>
        /// Creates a location copying topology from a standard location
        /// See SP: p_Location_CUST
        /// </summary>
        /// <param name="inventoryLocation">The new inventory location to base the standard on.</param>
        /// <returns>Returns the updated inventory location.</returns>
        public abstract Task<ApiResult<InventoryLocation>> CreateLocationFromStandard(InventoryLocation inventoryLocation);

        /// <summary>
        /// Report that a container has been filled with product.  Mark it as such.
        /// See SP: p_Cylinder_Fill
        /// </summary>
        /// <param name="cylinder">The cylinder that has been filled.</param>
        /// <returns>Returns the ID of the cylinder on success.</returns>
        public abstract Task<ApiResult<Guid>> Fill(Cylinder cylinder);

        /// <summary>
        /// Creates a lock of the specified type for a given resource identifier.
        /// </summary>
        /// <param name="resourceLock">The resource lock for the resource that must be locked.</param>
        /// <returns>Returns the updated resource lock.</returns>
        public abstract Task<ApiResult<ResourceLock>> LockResource(ResourceLock resourceLock);

        /// <summary>
        /// Receive a cylinder from a vendor, transitioning it to a received state.
        /// See SP: p_Cylinder_ReceiveFromVendor
        /// </summary>
        /// <param name="cylinder">The cylinder that has been received.</param>
        /// <returns>Returns the ID of the cylinder on success.</returns>
        public abstract Task<ApiResult<Guid>> ReceiveFromVendor(Cylinder cylinder);

        /// <summary>
        /// Retrieve a list of replenish quantity data based on a given criteria.
        /// </summary>
        /// <param name="request">The request containing details regarding the request.</param>
        /// <returns>Returns an array of replenish quantity data.</returns>
        public abstract Task<ApiResult<List<ReplenishQuantity>>> ReplenishQuantities(Request<ReplenishQuantity> request);

        /// <summary>
        /// Report that a container has been requalified.  Mark it as such.
        /// </summary>
        /// <param name="cylinder">The cylinder that has been requalified.</param>
        /// <returns>Returns the ID of the cylinder on success.</returns>
        public abstract Task<ApiResult<Guid>> Requalify(Cylinder cylinder);

        /// <summary>
        /// Retrieves the application configuration from the Tims Database Schema
        /// </summary>
        /// <returns>Returns a Task containing the application configuration.</returns>
        public abstract Task<ApiResult<ApplicationConfiguration>> RetrieveApplicationConfiguration();

        /// <summary>
        /// Retrieves the branches from the Tims Database Schema
        /// </summary>
        /// <returns>Returns a Task containing the list of branches based on the criteria provided.</returns>
        public abstract Task<ApiResult<List<Branch>>> RetrieveBranches();

        /// <summary>
        /// Retrieves a customer product/service price.
        /// See SP: p_Customer_GetPrice
        /// </summary>
        /// <param name="customerPrice">The customer price data.</param>
        /// <returns>Returns a Task containing the customer prices.</returns>
        public abstract Task<ApiResult<CustomerPrice>> RetrieveCustomerPrice(CustomerPrice customerPrice);

        /// <summary>
        /// Retrieves the cylinder configuration from the Tims Database Schema.
        /// </summary>
        /// <returns>Returns a Task containing the cylinder configuration.</returns>
        public abstract Task<ApiResult<CylinderConfiguration>> RetrieveCylinderConfiguration();

        /// <summary>
        /// Retrieves a list of branch inventory data.
        /// </summary>
        /// <param name="inventory">The request containing details regarding the request.</param>
        /// <returns>Returns a task containing the list of inventory to return.</returns>
        public abstract Task<ApiResult<List<Inventory>>> RetrieveInventory(Request<Inventory> inventory);

        /// <summary>
        /// Retrieves a list of inventory locations for a specified branch.
        /// </summary>
        /// <param name="inventoryLocations">The request containing details regarding the request.</param>
        /// <returns>Returns a task containing the list of inventory locations to return.</returns>
        public abstract Task<ApiResult<List<InventoryLocation>>> RetrieveInventoryLocations(Request<InventoryLocation> inventoryLocations);

        /// <summary>
        /// Retrieves the locations from the Tims Database Schema.
        /// </summary>
        /// <returns>Returns a Task containing the list of locations.</returns>
        public abstract Task<ApiResult<List<Location>>> RetrieveLocations();

        /// <summary>
        /// Retrieves the list of note configurations for the notes configuration screen.
        /// </summary>
        /// <returns>Returns an api result object with the list of note configurations.</returns>
        public abstract Task<ApiResult<NotesConfiguration>> RetrieveNotesConfiguration();

        /// <summary>
        /// Retrieves the order configuration from the Tims Database Schema
        /// </summary>
        /// <returns>Returns a Task containing the order configuration.</returns>
        public abstract Task<ApiResult<OrderConfiguration>> RetrieveOrderConfiguration();

        /// <summary>
        /// Retrieves a physical inventory hardgood.
        /// </summary>
        /// <param name="physicalInventoryHardgood">The physical inventory hardgood to retrieve.</param>
        /// <returns>Returns the queried for physical inventory hardgood.</returns>
        public abstract Task<ApiResult<PhysicalInventoryHardgood>> RetrievePhysicalInventoryHardgoodDetails(PhysicalInventoryHardgood physicalInventoryHardgood);

        /// <summary>
        /// Retrives a physical inventory hardgood.
        /// </summary>
        /// <param name="physicalInventoryHardgood">The physical inventory item to criteria for retrieving items.</param>
        /// <returns>Returns the queried for physical inventory detail.</returns>
        public abstract Task<ApiResult<List<PhysicalInventoryHardgood>>> RetrievePhysicalInventoryHardgoodList(PhysicalInventoryHardgood physicalInventoryHardgood);

        /// <summary>
        /// Retrieves the prospects configuration from the Tims Database Schema.
        /// </summary>
        /// <returns>Returns a Task containing the list of prospect types and dispositions.</returns>
        public abstract Task<ApiResult<ProspectsConfiguration>> RetrieveProspectsConfiguration();

        /// <summary>
        /// Retrieves the salespeople from the Tims Database Schema
        /// </summary>
        /// <returns>Returns a Task containing the list of salespeople based on the criteria provided.</returns>
        public abstract Task<ApiResult<List<Salesperson>>> RetrieveSalespeople();

        /// <summary>
        /// Retrieves the territories from the Tims Database Schema
        /// </summary>
        /// <returns>Returns a Task containing the list of territories based on the criteria provided.</returns>
        public abstract Task<ApiResult<List<Territory>>> RetrieveTerritories();

        /// <summary>
        /// Retrieves the trucks from the Tims Database Schema.
        /// </summary>
        /// <returns>Returns a Task containing the list of trucks.</returns>
        public abstract Task<ApiResult<List<Truck>>> RetrieveTrucks();

        /// <summary>
        /// Search a list of customers based on the provided customer details.
        /// </summary>
        /// <param name="customer">The Customer details to search for.</param>
        /// <returns>Returns a Task containing a list of customers.</returns>
        public abstract Task<ApiResult<List<Customer>>> SearchCustomers(Customer customer);

        /// <summary>
        /// Searches for cylinders based on a given criteria.
        /// </summary>
        /// <param name="cylinder">The cylinder to search for.</param>
        /// <returns>Returns zero or more cylinders.</returns>
        public abstract Task<ApiResult<List<Cylinder>>> SearchCylinders(Cylinder cylinder);

        /// <summary>
        /// Retrieves a list of inventory items based on a given condition.
        /// </summary>
        /// <param name="inventory">Inventory classification containing a set of conditional parameters in which to find.</param>
        /// <returns>Returns a task containing the list of inventory items to return.</returns>
        public abstract Task<ApiResult<List<Inventory>>> SearchInventory(Inventory inventory);

        /// <summary>
        /// Searches for vendors based on a given criteria.
        /// </summary>
        /// <param name="vendor">The details of the vendor classification used to specify criteria to search for.</param>
        /// <returns>Returns a task containing the list of vendors.</returns>
        public abstract Task<ApiResult<List<Vendor>>> SearchVendors(Vendor vendor);

        /// <summary>
        /// Ship a cylinder to a vendor.
        /// </summary>
        /// <param name="cylinder">The cylinder object containing details about the cylinder.</param>
        /// <returns>Returns the ID of the cylinder on success.</returns>
        public abstract Task<ApiResult<Guid>> ShipToVendor(Cylinder cylinder);

        /// <summary>
        /// Transfer the cylinder to an inventory location as specified.
        /// </summary>
        /// <param name="cylinder">The cylinder to be transferred.</param>
        /// <returns>Returns the ID of the cylinder on success.</returns>
        public abstract Task<ApiResult<Guid>> Transfer(Cylinder cylinder);

        /// <summary>
        /// Report that a tank status has been manual set.  Mark it as such.
        /// See SP:  p_Cylinder_SetStatus
        /// </summary>
        /// <param name="cylinder">The cylinder that has been transitioned.</param>
        /// <returns>Returns the ID of the cylinder on success.</returns>
        public abstract Task<ApiResult<Guid>> Transition(Cylinder cylinder);

        /// <summary>
        /// Removes an existing resource lock on a resource.
        /// </summary>
        /// <param name="resourceLock">The resource lock for the resource that must be locked.</param>
        /// <returns>Returns the updated resource lock.</returns>
        public abstract Task<ApiResult<ResourceLock>> UnlockResource(ResourceLock resourceLock);

        /// <summary>
        /// Updates a cylinder.
        /// </summary>
        /// <param name="cylinder">The cylinder to update.</param>
        /// <returns>Returns the updated cylinder.</returns>
        public abstract Task<ApiResult<Cylinder>> UpdateCylinder(Cylinder cylinder);

        /// <summary>
        /// Update a physical inventory hardgood detail record.
        /// </summary>
        /// <param name="detail">The physical inventory hardgood detail container we are using to update.</param>
        /// <returns>Returns the updated physical inventory hardgood detail.</returns>
        public abstract Task<ApiResult<PhysicalInventoryHardgoodDetail>> UpdatePhysicalInventoryHardgoodDetail(
            PhysicalInventoryHardgoodDetail detail);

        /// <summary>
        /// Cancels an order.
        /// </summary>
        public abstract Task<ApiResult<CancelOrderResponse>> CancelOrder(CancelOrderRequest request);

        /// <summary>
        /// Converts a quote into an invoice order.
        /// </summary>
        public abstract Task<ApiResult<OrderResponse>> ConvertQuoteToInvoice(QuoteToInvoiceRequest request);

        /// <summary>
        /// Creates a customer contact; returns the customer's contacts.
        /// </summary>
        public abstract Task<ApiResult<List<CustomerContact>>> CreateContact(CustomerContact contact);

        /// <summary>
        /// Creates a customer note; returns the customer's notes.
        /// </summary>
        public abstract Task<ApiResult<List<Note>>> CreateNote(Note note);

        /// <summary>
        /// Creates an order; returns the order as saved.
        /// </summary>
        public abstract Task<ApiResult<Order>> CreateOrder(Order order);

        /// <summary>
        /// Creates a prospect; returns the prospect as a customer.
        /// </summary>
        public abstract Task<ApiResult<Customer>> CreateProspect(CustomerRequest customerRequest);

        /// <summary>
        /// Creates a task for one or more customers; returns the tasks.
        /// </summary>
        public abstract Task<ApiResult<List<Note>>> CreateTask(CreateTaskRequest request);

        /// <summary>
        /// Deletes the customer contact with the given id.
        /// </summary>
        public abstract Task<ApiResult<BooleanResponse>> DeleteContact(IdentityRequest request);

        /// <summary>
        /// Emails and/or faxes an order confirmation.
        /// </summary>
        public abstract Task<ApiResult<BooleanResponse>> EmailFaxConfirmation(OrderConfirmationRequest request);

        /// <summary>
        /// Runs a credit card preauthorization for an order.
        /// </summary>
        public abstract Task<ApiResult<PreauthorizationResponse>> ExecutePreauthorization(PreAuthorization preAuthorization);

        /// <summary>
        /// Starts a warehouse transfer order.
        /// </summary>
        public abstract Task<ApiResult<Order>> InitiateTransfer(Order order);

        /// <summary>
        /// Loads cylinders, hardgoods and inventory onto a truck.
        /// </summary>
        public abstract Task<ApiResult<BooleanResponse>> LoadTruck(TruckLoadUnloadRequest request);

        /// <summary>
        /// Prices inventory items for a customer.
        /// </summary>
        public abstract Task<ApiResult<PriceResponse>> PriceTimsInventory(PriceRequest request);

        /// <summary>
        /// Prints an order's picking ticket on a branch printer.
        /// </summary>
        public abstract Task<ApiResult<BooleanResponse>> PrintPickingTicket(PrintPickingTicketRequest request);

        /// <summary>
        /// Records an interaction with a customer.
        /// </summary>
        public abstract Task<ApiResult<BooleanResponse>> RecordCustomerInteraction(CustomerInteractionRequest request);

        /// <summary>
        /// Retrieves a customer's autopay records.
        /// </summary>
        public abstract Task<ApiResult<CustomerAutoPayResponse>> RetrieveAccountAutoPay(AutoPayRequest request);

        /// <summary>
        /// Retrieves a customer's accounts receivable documents.
        /// </summary>
        public abstract Task<ApiResult<CustomerAccountsReceivableDocumentResponse>> RetrieveCustomerArDocuments(CustomerArDocumentRequest request);

        /// <summary>
        /// Retrieves a customer's contracts.
        /// </summary>
        public abstract Task<ApiResult<CustomerContracts>> RetrieveCustomerContracts(CustomerContractsRequest request);

        /// <summary>
        /// Retrieves a customer's cylinder balance summaries.
        /// </summary>
        public abstract Task<ApiResult<List<CylinderBalanceSummary>>> RetrieveCustomerCylinderSummaries(CylinderBalanceRequest request);

        /// <summary>
        /// Retrieves the cylinders held by the customer with the given id.
        /// </summary>
        public abstract Task<ApiResult<CylinderResponse>> RetrieveCustomerCylinders(IdentityRequest request);

        /// <summary>
        /// Retrieves each requested supplier and part at the requested location, priced for the request's customer.
        /// </summary>
        public abstract Task<ApiResult<List<Inventory>>> RetrieveExactInventory(ExactInventoryRequest request);

        /// <summary>
        /// Retrieves the full customer records for the given customer ids.
        /// </summary>
        public abstract Task<ApiResult<List<Customer>>> RetrieveFullCustomers(Request<Guid> customerIds);

        /// <summary>
        /// Retrieves the inventory items matching a scanned barcode or search text.
        /// </summary>
        public abstract Task<ApiResult<MatchingInventoryResponse>> RetrieveMatchingInventory(MatchingInventoryRequest request);

        /// <summary>
        /// Retrieves a customer's notes.
        /// </summary>
        public abstract Task<ApiResult<List<Note>>> RetrieveNotes(CustomerNoteRequest request);

        /// <summary>
        /// Retrieves a customer's open orders.
        /// </summary>
        public abstract Task<ApiResult<OpenOrdersResponse>> RetrieveOpenOrders(OpenOrdersRequest request);

        /// <summary>
        /// Retrieves one order.
        /// </summary>
        public abstract Task<ApiResult<Order>> RetrieveOrder(OrderRequest request);

        /// <summary>
        /// Retrieves the credit card transactions of orders.
        /// </summary>
        public abstract Task<ApiResult<CreditCardTransactionResponse>> RetrieveOrderCreditCardTransactions(CreditCardTransactionRequest request);

        /// <summary>
        /// Retrieves a customer's order history.
        /// </summary>
        public abstract Task<ApiResult<List<OrderHistory>>> RetrieveOrderHistory(OrderHistoryRequest request);

        /// <summary>
        /// Retrieves the prospects matching the request.
        /// </summary>
        public abstract Task<ApiResult<ProspectsListResponse>> RetrieveProspects(ProspectsListRequest request);

        /// <summary>
        /// Finds the customers, orders or cylinder matching a quick order search.
        /// </summary>
        public abstract Task<ApiResult<QuickOrderResponse>> RetrieveQuickOrders(QuickOrderRequest request);

        /// <summary>
        /// Retrieves the tasks of the given customers.
        /// </summary>
        public abstract Task<ApiResult<List<Note>>> RetrieveTasks(CustomerTaskRequest request);

        /// <summary>
        /// Retrieves tax codes by id or search text.
        /// </summary>
        public abstract Task<ApiResult<TaxCodeResponse>> RetrieveTaxCodes(TaxCodeRequest request);

        /// <summary>
        /// Retrieves a truck's base stock.
        /// </summary>
        public abstract Task<ApiResult<TruckBaseStockResponse>> RetrieveTruckBaseStock(TruckBaseStockRequest request);

        /// <summary>
        /// Retrieves the inventory on a truck.
        /// </summary>
        public abstract Task<ApiResult<TruckInventoryResponse>> RetrieveTruckInventory(TruckInventoryRequest request);

        /// <summary>
        /// Retrieves the last known locations of trucks.
        /// </summary>
        public abstract Task<ApiResult<TruckLocationResponse>> RetrieveTruckLocation(TruckLocationRequest request);

        /// <summary>
        /// Retrieves a truck's orders for a ship date.
        /// </summary>
        public abstract Task<ApiResult<TruckOrdersResponse>> RetrieveTruckOrders(TruckOrdersRequest request);

        /// <summary>
        /// Saves delivery receipts, emailing them when asked.
        /// </summary>
        public abstract Task<ApiResult<BooleanResponse>> SaveReceiptMarkup(SaveReceiptsRequest request);

        /// <summary>
        /// Searches customers by the list request's filters.
        /// </summary>
        public abstract Task<ApiResult<List<Customer>>> SearchTimsCustomers(CustomersListRequest request);

        /// <summary>
        /// Unloads cylinders, hardgoods and inventory from a truck.
        /// </summary>
        public abstract Task<ApiResult<BooleanResponse>> UnloadTruck(TruckLoadUnloadRequest request);

        /// <summary>
        /// Updates a customer contact; returns the customer's contacts.
        /// </summary>
        public abstract Task<ApiResult<List<CustomerContact>>> UpdateContact(CustomerContact contact);

        /// <summary>
        /// Updates a customer note; returns the customer's notes.
        /// </summary>
        public abstract Task<ApiResult<List<Note>>> UpdateNote(Note note);

        /// <summary>
        /// Updates an order; returns the order as saved.
        /// </summary>
        public abstract Task<ApiResult<Order>> UpdateOrder(Order order);

        /// <summary>
        /// Sets the handheld status of orders.
        /// </summary>
        public abstract Task<ApiResult<List<OrderHandheldStatusResponse>>> UpdateOrderHeaderStatus(OrderHandheldStatusUpdateRequest request);

        /// <summary>
        /// Updates a prospect; returns the prospect as a customer.
        /// </summary>
        public abstract Task<ApiResult<Customer>> UpdateProspect(CustomerRequest customerRequest);

        /// <summary>
        /// Updates a task; returns the tasks.
        /// </summary>
        public abstract Task<ApiResult<List<Note>>> UpdateTask(Note task);
    }
}
