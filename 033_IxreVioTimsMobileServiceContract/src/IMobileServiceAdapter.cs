/*
 * Declares the asynchronous operations the mobile client calls against the service: cylinder
 * handling, inventory and physical inventory counts, configuration lookups, accounts, orders,
 * trucks and notes. Every method returns a Task of ApiResult wrapping the payload type, so callers
 * await the call and then read the payload from that wrapper. Each member has a same-named
 * counterpart in IMobileServiceV1 with identical parameter and result types, where it is bound to
 * an HTTP route, so an implementation can forward each call one to one. The interface also
 * inherits the members of IBaseTimsMobileServiceAdapter.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.MobileService;
using IxreVio.MobileCore.Models;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cylinder = IxreVio.MobileCore.Core.Cylinder;
using Vendor = IxreVio.MobileCore.Core.Vendor;

namespace IxreVio.Tims.MobileService.Contracts
{
    /// <summary>
    /// An implementer must also supply every member inherited from IBaseTimsMobileServiceAdapter.
    /// </summary>
    public interface IMobileServiceAdapter : IBaseTimsMobileServiceAdapter
    {
        Task<ApiResult<PhysicalInventoryHardgoodDetail>> AddPhysicalInventoryHardgoodDetail(PhysicalInventoryHardgoodDetail detail);
        Task<ApiResult<Cylinder>> AttachTag(Cylinder cylinder);
        Task<ApiResult<InventoryLocation>> CreateLocationFromStandard(InventoryLocation inventoryLocation);
        /// <summary>
        /// Fill, ReceiveFromVendor, Requalify, ShipToVendor, Transfer and Transition each take a
        /// whole Cylinder, but their result carries only a Guid and not the changed cylinder.
        /// AttachTag and UpdateCylinder, by contrast, return a Cylinder.
        /// </summary>
        Task<ApiResult<Guid>> Fill(Cylinder cylinder);
        /// <summary>
        /// LockResource and UnlockResource both send and return a ResourceLock, so a value returned
        /// by a lock call has the type the matching unlock call expects.
        /// </summary>
        Task<ApiResult<ResourceLock>> LockResource(ResourceLock resourceLock);
        Task<ApiResult<Guid>> ReceiveFromVendor(Cylinder cylinder);
        /// <summary>
        /// ReplenishQuantities, RetrieveInventory and RetrieveInventoryLocations take a
        /// Request&lt;T&gt; wrapper around the item type rather than a bare item, and each returns
        /// a list.
        /// </summary>
        Task<ApiResult<List<ReplenishQuantity>>> ReplenishQuantities(Request<ReplenishQuantity> request);
        Task<ApiResult<Guid>> Requalify(Cylinder cylinder);
        /// <summary>
        /// This and the other parameterless retrieve methods carry no input. Their V1 counterparts
        /// are the only GET routes in the contract.
        /// </summary>
        Task<ApiResult<ApplicationConfiguration>> RetrieveApplicationConfiguration();
        Task<ApiResult<List<Branch>>> RetrieveBranches();
        Task<ApiResult<CustomerPrice>> RetrieveCustomerPrice(CustomerPrice customerPrice);
        Task<ApiResult<CylinderConfiguration>> RetrieveCylinderConfiguration();
        Task<ApiResult<List<Inventory>>> RetrieveInventory(Request<Inventory> inventory);
        Task<ApiResult<List<InventoryLocation>>> RetrieveInventoryLocations(Request<InventoryLocation> inventoryLocations);
        Task<ApiResult<List<Location>>> RetrieveLocations();
        Task<ApiResult<NotesConfiguration>> RetrieveNotesConfiguration();
        Task<ApiResult<OrderConfiguration>> RetrieveOrderConfiguration();
        /// <summary>
        /// Both physical-inventory reads take a PhysicalInventoryHardgood as their query. The
        /// details call returns one record, and the list call returns a list of them.
        /// </summary>
        Task<ApiResult<PhysicalInventoryHardgood>> RetrievePhysicalInventoryHardgoodDetails(PhysicalInventoryHardgood physicalInventoryHardgood);
        Task<ApiResult<List<PhysicalInventoryHardgood>>> RetrievePhysicalInventoryHardgoodList(PhysicalInventoryHardgood physicalInventoryHardgood);
        Task<ApiResult<ProspectsConfiguration>> RetrieveProspectsConfiguration();
        Task<ApiResult<List<Salesperson>>> RetrieveSalespeople();
        Task<ApiResult<List<Territory>>> RetrieveTerritories();
        Task<ApiResult<List<Truck>>> RetrieveTrucks();
        /// <summary>
        /// SearchCustomers takes a Customer as its search input, whereas SearchTimsCustomers
        /// further down takes a CustomersListRequest and maps to a different route.
        /// </summary>
        Task<ApiResult<List<Customer>>> SearchCustomers(Customer customer);
        Task<ApiResult<List<Cylinder>>> SearchCylinders(Cylinder cylinder);
        Task<ApiResult<List<Inventory>>> SearchInventory(Inventory inventory);
        Task<ApiResult<List<Vendor>>> SearchVendors(Vendor vendor);
        Task<ApiResult<Guid>> ShipToVendor(Cylinder cylinder);
        Task<ApiResult<Guid>> Transfer(Cylinder cylinder);
        Task<ApiResult<Guid>> Transition(Cylinder cylinder);
        Task<ApiResult<ResourceLock>> UnlockResource(ResourceLock resourceLock);
        Task<ApiResult<Cylinder>> UpdateCylinder(Cylinder cylinder);
        Task<ApiResult<PhysicalInventoryHardgoodDetail>> UpdatePhysicalInventoryHardgoodDetail(PhysicalInventoryHardgoodDetail detail);
        Task<ApiResult<CancelOrderResponse>> CancelOrder(CancelOrderRequest request);
        Task<ApiResult<OrderResponse>> ConvertQuoteToInvoice(QuoteToInvoiceRequest request);
        /// <summary>
        /// The contact, note and task create and update calls return a list rather than the single
        /// saved item. Tasks travel as Note objects, so UpdateTask takes a Note while CreateTask
        /// takes its own request type.
        /// </summary>
        Task<ApiResult<List<CustomerContact>>> CreateContact(CustomerContact contact);
        Task<ApiResult<List<Note>>> CreateNote(Note note);
        Task<ApiResult<Order>> CreateOrder(Order order);
        Task<ApiResult<Customer>> CreateProspect(CustomerRequest customerRequest);
        Task<ApiResult<List<Note>>> CreateTask(CreateTaskRequest request);
        /// <summary>
        /// DeleteContact and RetrieveCustomerCylinders both take an IdentityRequest as input.
        /// </summary>
        Task<ApiResult<BooleanResponse>> DeleteContact(IdentityRequest request);
        Task<ApiResult<BooleanResponse>> EmailFaxConfirmation(OrderConfirmationRequest request);
        Task<ApiResult<PreauthorizationResponse>> ExecutePreauthorization(PreAuthorization preAuthorization);
        Task<ApiResult<Order>> InitiateTransfer(Order order);
        /// <summary>
        /// LoadTruck and UnloadTruck take the same TruckLoadUnloadRequest and differ only in which
        /// operation they invoke.
        /// </summary>
        Task<ApiResult<BooleanResponse>> LoadTruck(TruckLoadUnloadRequest request);
        Task<ApiResult<PriceResponse>> PriceTimsInventory(PriceRequest request);
        Task<ApiResult<BooleanResponse>> PrintPickingTicket(PrintPickingTicketRequest request);
        Task<ApiResult<BooleanResponse>> RecordCustomerInteraction(CustomerInteractionRequest request);
        Task<ApiResult<CustomerAutoPayResponse>> RetrieveAccountAutoPay(AutoPayRequest request);
        Task<ApiResult<CustomerAccountsReceivableDocumentResponse>> RetrieveCustomerArDocuments(CustomerArDocumentRequest request);
        Task<ApiResult<CustomerContracts>> RetrieveCustomerContracts(CustomerContractsRequest request);
        Task<ApiResult<List<CylinderBalanceSummary>>> RetrieveCustomerCylinderSummaries(CylinderBalanceRequest request);
        Task<ApiResult<CylinderResponse>> RetrieveCustomerCylinders(IdentityRequest request);
        Task<ApiResult<List<Inventory>>> RetrieveExactInventory(ExactInventoryRequest request);
        /// <summary>
        /// Takes the customer ids wrapped in a Request&lt;Guid&gt; and returns a list of Customer.
        /// </summary>
        Task<ApiResult<List<Customer>>> RetrieveFullCustomers(Request<Guid> customerIds);
        Task<ApiResult<MatchingInventoryResponse>> RetrieveMatchingInventory(MatchingInventoryRequest request);
        Task<ApiResult<List<Note>>> RetrieveNotes(CustomerNoteRequest request);
        Task<ApiResult<OpenOrdersResponse>> RetrieveOpenOrders(OpenOrdersRequest request);
        Task<ApiResult<Order>> RetrieveOrder(OrderRequest request);
        Task<ApiResult<CreditCardTransactionResponse>> RetrieveOrderCreditCardTransactions(CreditCardTransactionRequest request);
        Task<ApiResult<List<OrderHistory>>> RetrieveOrderHistory(OrderHistoryRequest request);
        Task<ApiResult<ProspectsListResponse>> RetrieveProspects(ProspectsListRequest request);
        Task<ApiResult<QuickOrderResponse>> RetrieveQuickOrders(QuickOrderRequest request);
        Task<ApiResult<List<Note>>> RetrieveTasks(CustomerTaskRequest request);
        Task<ApiResult<TaxCodeResponse>> RetrieveTaxCodes(TaxCodeRequest request);
        Task<ApiResult<TruckBaseStockResponse>> RetrieveTruckBaseStock(TruckBaseStockRequest request);
        Task<ApiResult<TruckInventoryResponse>> RetrieveTruckInventory(TruckInventoryRequest request);
        Task<ApiResult<TruckLocationResponse>> RetrieveTruckLocation(TruckLocationRequest request);
        Task<ApiResult<TruckOrdersResponse>> RetrieveTruckOrders(TruckOrdersRequest request);
        Task<ApiResult<BooleanResponse>> SaveReceiptMarkup(SaveReceiptsRequest request);
        Task<ApiResult<List<Customer>>> SearchTimsCustomers(CustomersListRequest request);
        Task<ApiResult<BooleanResponse>> UnloadTruck(TruckLoadUnloadRequest request);
        Task<ApiResult<List<CustomerContact>>> UpdateContact(CustomerContact contact);
        Task<ApiResult<List<Note>>> UpdateNote(Note note);
        Task<ApiResult<Order>> UpdateOrder(Order order);
        Task<ApiResult<List<OrderHandheldStatusResponse>>> UpdateOrderHeaderStatus(OrderHandheldStatusUpdateRequest request);
        /// <summary>
        /// CreateProspect and UpdateProspect both take a CustomerRequest and return a Customer.
        /// </summary>
        Task<ApiResult<Customer>> UpdateProspect(CustomerRequest customerRequest);
        Task<ApiResult<List<Note>>> UpdateTask(Note task);
    }
}
