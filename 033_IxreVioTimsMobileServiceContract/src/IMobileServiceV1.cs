/*
 * Describes the mobile service's HTTP contract for Refit, which generates a client that turns each
 * method call into a request. The verb attribute selects GET or POST and gives a route relative to
 * the HttpClient base address, and the [Body] parameter is serialized by Refit's content
 * serializer as the request content. Every method sends a bearer Authorization header, and every
 * response body is deserialized into an ApiResult of the declared payload type. Methods without
 * parameters are GETs, and every method with a parameter is a POST carrying it as the body,
 * including reads whose input is a query object.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.Tims.Models;
using Refit;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Cylinder = IxreVio.MobileCore.Core.Cylinder;
using Vendor = IxreVio.MobileCore.Core.Vendor;

namespace IxreVio.Tims.MobileService.Contracts
{
    /// <summary>
    /// Refit builds the implementation from these attributes. Every route starts with a slash and
    /// is relative, so the client it is created with needs a base address.
    /// </summary>
    public interface IMobileServiceV1
    {
        /// <summary>
        /// An Authorization header holding only the Bearer scheme is a slot Refit fills with a
        /// token from the authorization callback in its settings, when such a callback is
        /// configured. This lets every call send a token without a token parameter, and the same
        /// header is repeated on each method below.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/physicalinventory/v1/hardgood/add")]
        Task<ApiResult<PhysicalInventoryHardgoodDetail>> AddPhysicalInventoryHardgoodDetail([Body]PhysicalInventoryHardgoodDetail detail);

        /// <summary>
        /// The return type is a plain Task of the payload rather than Refit's ApiResponse. By
        /// default, therefore, a non-success status code faults the awaited task with Refit's
        /// ApiException instead of yielding an ApiResult.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/tag/attach")]
        Task<ApiResult<Cylinder>> AttachTag([Body]Cylinder cylinder);

        [Headers("Authorization: Bearer")]
        [Post("/inventory/v1/location/createfromstandard")]
        Task<ApiResult<InventoryLocation>> CreateLocationFromStandard([Body]InventoryLocation inventoryLocation);

        /// <summary>
        /// Fill, ReceiveFromVendor, Requalify, ShipToVendor, Transfer and Transition all post the
        /// whole Cylinder to a cylinder/v1 route. Each response body must deserialize as an
        /// ApiResult holding a Guid.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/fill")]
        Task<ApiResult<Guid>> Fill([Body]Cylinder cylinder);

        /// <summary>
        /// The lock and unlock calls live under utilities/v1 and post and read back the same
        /// ResourceLock model.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/utilities/v1/resource/lock")]
        Task<ApiResult<ResourceLock>> LockResource([Body]ResourceLock resourceLock);

        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/vendor/receivefrom")]
        Task<ApiResult<Guid>> ReceiveFromVendor([Body]Cylinder cylinder);

        /// <summary>
        /// Not every cylinder/v1 route is a single-cylinder action. This one posts a Request of
        /// ReplenishQuantity and reads a list back.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/quantities/replenish")]
        Task<ApiResult<List<ReplenishQuantity>>> ReplenishQuantities([Body]Request<ReplenishQuantity> request);

        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/requalify")]
        Task<ApiResult<Guid>> Requalify([Body]Cylinder cylinder);

        /// <summary>
        /// The configuration GETs send no body and no query string, so this client cannot narrow
        /// what they return.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/application")]
        Task<ApiResult<ApplicationConfiguration>> RetrieveApplicationConfiguration();

        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/branch")]
        Task<ApiResult<List<Branch>>> RetrieveBranches();

        /// <summary>
        /// Posts a CustomerPrice and reads a CustomerPrice back, so the request and the response
        /// share one model.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/v1/account/inventory/price")]
        Task<ApiResult<CustomerPrice>> RetrieveCustomerPrice([Body]CustomerPrice customerPrice);

        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/cylinder")]
        Task<ApiResult<CylinderConfiguration>> RetrieveCylinderConfiguration();

        /// <summary>
        /// Inventory reads use several routes. This one posts a Request&lt;Inventory&gt; wrapper
        /// and SearchInventory posts a bare Inventory, while RetrieveExactInventory and
        /// RetrieveMatchingInventory each post their own request type.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/inventory/v1/retrieve")]
        Task<ApiResult<List<Inventory>>> RetrieveInventory([Body]Request<Inventory> inventory);

        [Headers("Authorization: Bearer")]
        [Post("/inventory/v1/location/retrieve")]
        Task<ApiResult<List<InventoryLocation>>> RetrieveInventoryLocations([Body]Request<InventoryLocation> inventoryLocations);

        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/location")]
        Task<ApiResult<List<Location>>> RetrieveLocations();

        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/notes")]
        Task<ApiResult<NotesConfiguration>> RetrieveNotesConfiguration();

        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/order")]
        Task<ApiResult<OrderConfiguration>> RetrieveOrderConfiguration();

        /// <summary>
        /// Both physical-inventory reads are POSTs that carry the PhysicalInventoryHardgood query
        /// as the body. The details route returns one record and the list route returns many.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/physicalinventory/v1/hardgood/details/retrieve")]
        Task<ApiResult<PhysicalInventoryHardgood>> RetrievePhysicalInventoryHardgoodDetails([Body]PhysicalInventoryHardgood request);

        [Headers("Authorization: Bearer")]
        [Post("/physicalinventory/v1/hardgood/list/retrieve")]
        Task<ApiResult<List<PhysicalInventoryHardgood>>> RetrievePhysicalInventoryHardgoodList([Body]PhysicalInventoryHardgood request);

        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/prospects")]
        Task<ApiResult<ProspectsConfiguration>> RetrieveProspectsConfiguration();

        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/salesperson")]
        Task<ApiResult<List<Salesperson>>> RetrieveSalespeople();

        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/territory")]
        Task<ApiResult<List<Territory>>> RetrieveTerritories();

        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/truck")]
        Task<ApiResult<List<Truck>>> RetrieveTrucks();

        /// <summary>
        /// Posts a Customer to account/v1/search. SearchTimsCustomers instead posts a
        /// CustomersListRequest to account/v1/list/search, and both return a list of Customer.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/account/v1/search")]
        Task<ApiResult<List<Customer>>> SearchCustomers([Body]Customer customer);

        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/search")]
        Task<ApiResult<List<Cylinder>>> SearchCylinders([Body]Cylinder cylinder);

        [Headers("Authorization: Bearer")]
        [Post("/inventory/v1/search")]
        Task<ApiResult<List<Inventory>>> SearchInventory([Body]Inventory inventory);

        /// <summary>
        /// Vendor search sits under payables, while ShipToVendor and ReceiveFromVendor use cylinder
        /// routes, though all three work with the MobileCore.Core vendor and cylinder models.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/payables/v1/vendor/search")]
        Task<ApiResult<List<Vendor>>> SearchVendors([Body]Vendor vendor);

        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/vendor/shipto")]
        Task<ApiResult<Guid>> ShipToVendor([Body]Cylinder cylinder);

        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/transfer")]
        Task<ApiResult<Guid>> Transfer([Body]Cylinder cylinder);

        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/transition")]
        Task<ApiResult<Guid>> Transition([Body]Cylinder cylinder);

        [Headers("Authorization: Bearer")]
        [Post("/utilities/v1/resource/unlock")]
        Task<ApiResult<ResourceLock>> UnlockResource([Body]ResourceLock resourceLock);

        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/update")]
        Task<ApiResult<Cylinder>> UpdateCylinder([Body]Cylinder cylinder);

        [Headers("Authorization: Bearer")]
        [Post("/physicalinventory/v1/hardgood/update")]
        Task<ApiResult<PhysicalInventoryHardgoodDetail>> UpdatePhysicalInventoryHardgoodDetail([Body]PhysicalInventoryHardgoodDetail detail);

        /// <summary>
        /// The order routes that follow each pair a dedicated request model with a dedicated
        /// response model, except create, update, retrieve and transfer, which exchange Order
        /// itself.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/order/v1/cancel")]
        Task<ApiResult<CancelOrderResponse>> CancelOrder([Body]CancelOrderRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/order/v1/quote/convert")]
        Task<ApiResult<OrderResponse>> ConvertQuoteToInvoice([Body]QuoteToInvoiceRequest request);

        /// <summary>
        /// The contact create and update routes both return the list of contacts rather than the
        /// single contact that was posted.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/account/v1/contact/create")]
        Task<ApiResult<List<CustomerContact>>> CreateContact([Body]CustomerContact contact);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/note/create")]
        Task<ApiResult<List<Note>>> CreateNote([Body]Note note);

        [Headers("Authorization: Bearer")]
        [Post("/order/v1/create")]
        Task<ApiResult<Order>> CreateOrder([Body]Order order);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/prospect/create")]
        Task<ApiResult<Customer>> CreateProspect([Body]CustomerRequest customerRequest);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/task/create")]
        Task<ApiResult<List<Note>>> CreateTask([Body]CreateTaskRequest request);

        /// <summary>
        /// Deletion is a POST to a delete route rather than an HTTP DELETE. It carries an
        /// IdentityRequest body and answers with a BooleanResponse.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/account/v1/contact/delete")]
        Task<ApiResult<BooleanResponse>> DeleteContact([Body]IdentityRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/order/v1/confirmation/send")]
        Task<ApiResult<BooleanResponse>> EmailFaxConfirmation([Body]OrderConfirmationRequest request);

        /// <summary>
        /// Posts the PreAuthorization to the credit-card preauthorize route. Transactions for an
        /// order are read separately through RetrieveOrderCreditCardTransactions on the sibling
        /// transactions route.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/order/v1/creditcard/preauthorize")]
        Task<ApiResult<PreauthorizationResponse>> ExecutePreauthorization([Body]PreAuthorization preAuthorization);

        [Headers("Authorization: Bearer")]
        [Post("/order/v1/transfer/initiate")]
        Task<ApiResult<Order>> InitiateTransfer([Body]Order order);

        /// <summary>
        /// LoadTruck and UnloadTruck post the same TruckLoadUnloadRequest to the load and unload
        /// routes and both answer with a BooleanResponse.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/truck/v1/load")]
        Task<ApiResult<BooleanResponse>> LoadTruck([Body]TruckLoadUnloadRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/inventory/v1/price")]
        Task<ApiResult<PriceResponse>> PriceTimsInventory([Body]PriceRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/order/v1/pickingticket/print")]
        Task<ApiResult<BooleanResponse>> PrintPickingTicket([Body]PrintPickingTicketRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/interaction/record")]
        Task<ApiResult<BooleanResponse>> RecordCustomerInteraction([Body]CustomerInteractionRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/autopay/retrieve")]
        Task<ApiResult<CustomerAutoPayResponse>> RetrieveAccountAutoPay([Body]AutoPayRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/ardocuments/retrieve")]
        Task<ApiResult<CustomerAccountsReceivableDocumentResponse>> RetrieveCustomerArDocuments([Body]CustomerArDocumentRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/contracts/retrieve")]
        Task<ApiResult<CustomerContracts>> RetrieveCustomerContracts([Body]CustomerContractsRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/cylinders/summaries/retrieve")]
        Task<ApiResult<List<CylinderBalanceSummary>>> RetrieveCustomerCylinderSummaries([Body]CylinderBalanceRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/cylinders/retrieve")]
        Task<ApiResult<CylinderResponse>> RetrieveCustomerCylinders([Body]IdentityRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/inventory/v1/exact/retrieve")]
        Task<ApiResult<List<Inventory>>> RetrieveExactInventory([Body]ExactInventoryRequest request);

        /// <summary>
        /// Posts the customer ids wrapped in a Request&lt;Guid&gt; to account/v1/retrieve and reads
        /// back a list of full Customer records.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/account/v1/retrieve")]
        Task<ApiResult<List<Customer>>> RetrieveFullCustomers([Body]Request<Guid> customerIds);

        [Headers("Authorization: Bearer")]
        [Post("/inventory/v1/matching/retrieve")]
        Task<ApiResult<MatchingInventoryResponse>> RetrieveMatchingInventory([Body]MatchingInventoryRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/note/retrieve")]
        Task<ApiResult<List<Note>>> RetrieveNotes([Body]CustomerNoteRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/order/v1/open/retrieve")]
        Task<ApiResult<OpenOrdersResponse>> RetrieveOpenOrders([Body]OpenOrdersRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/order/v1/retrieve")]
        Task<ApiResult<Order>> RetrieveOrder([Body]OrderRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/order/v1/creditcard/transactions/retrieve")]
        Task<ApiResult<CreditCardTransactionResponse>> RetrieveOrderCreditCardTransactions([Body]CreditCardTransactionRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/order/v1/history/retrieve")]
        Task<ApiResult<List<OrderHistory>>> RetrieveOrderHistory([Body]OrderHistoryRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/prospect/retrieve")]
        Task<ApiResult<ProspectsListResponse>> RetrieveProspects([Body]ProspectsListRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/order/v1/quickorder/retrieve")]
        Task<ApiResult<QuickOrderResponse>> RetrieveQuickOrders([Body]QuickOrderRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/task/retrieve")]
        Task<ApiResult<List<Note>>> RetrieveTasks([Body]CustomerTaskRequest request);

        /// <summary>
        /// Unlike the other configuration routes, tax codes are a POST with a TaxCodeRequest body,
        /// so this lookup can be narrowed by the caller.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/configuration/v1/taxcode/retrieve")]
        Task<ApiResult<TaxCodeResponse>> RetrieveTaxCodes([Body]TaxCodeRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/truck/v1/basestock/retrieve")]
        Task<ApiResult<TruckBaseStockResponse>> RetrieveTruckBaseStock([Body]TruckBaseStockRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/truck/v1/inventory/retrieve")]
        Task<ApiResult<TruckInventoryResponse>> RetrieveTruckInventory([Body]TruckInventoryRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/truck/v1/location/retrieve")]
        Task<ApiResult<TruckLocationResponse>> RetrieveTruckLocation([Body]TruckLocationRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/truck/v1/orders/retrieve")]
        Task<ApiResult<TruckOrdersResponse>> RetrieveTruckOrders([Body]TruckOrdersRequest request);

        /// <summary>
        /// Posts a SaveReceiptsRequest to the order receipt route. Only a BooleanResponse comes
        /// back, not the saved receipt.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/order/v1/receipt/save")]
        Task<ApiResult<BooleanResponse>> SaveReceiptMarkup([Body]SaveReceiptsRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/list/search")]
        Task<ApiResult<List<Customer>>> SearchTimsCustomers([Body]CustomersListRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/truck/v1/unload")]
        Task<ApiResult<BooleanResponse>> UnloadTruck([Body]TruckLoadUnloadRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/contact/update")]
        Task<ApiResult<List<CustomerContact>>> UpdateContact([Body]CustomerContact contact);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/note/update")]
        Task<ApiResult<List<Note>>> UpdateNote([Body]Note note);

        [Headers("Authorization: Bearer")]
        [Post("/order/v1/update")]
        Task<ApiResult<Order>> UpdateOrder([Body]Order order);

        /// <summary>
        /// Posts a status update and reads back a list of OrderHandheldStatusResponse, one entry
        /// per response model returned by the server.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/order/v1/status/update")]
        Task<ApiResult<List<OrderHandheldStatusResponse>>> UpdateOrderHeaderStatus([Body]OrderHandheldStatusUpdateRequest request);

        [Headers("Authorization: Bearer")]
        [Post("/account/v1/prospect/update")]
        Task<ApiResult<Customer>> UpdateProspect([Body]CustomerRequest customerRequest);

        /// <summary>
        /// Tasks are posted as Note objects on update, while CreateTask posts a CreateTaskRequest.
        /// Both, like RetrieveTasks and the note routes, read back a list of Note.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/account/v1/task/update")]
        Task<ApiResult<List<Note>>> UpdateTask([Body]Note task);
    }
}
