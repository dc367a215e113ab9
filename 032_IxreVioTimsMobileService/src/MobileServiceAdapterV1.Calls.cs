/*
 * Forwards each version 1 mobile service call to PerformRequest, passing three things: the
 * caller's request object, the matching method of mMobileServiceV1 as a delegate, and a route
 * string. Calls that send a body use the three-argument form, while the parameterless retrievals
 * use a two-argument form with no request. The routes for the calls near the top come from
 * EndpointUri; the order, account, truck, inventory and configuration calls further down carry
 * their routes as inline literals. No method awaits or inspects anything, so each task returned is
 * the one PerformRequest built.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cylinder = IxreVio.MobileCore.Core.Cylinder;
using Vendor = IxreVio.MobileCore.Core.Vendor;

namespace IxreVio.Tims.MobileService
{
    /// <summary>
    /// The version 1 calls: each passes its request to the Refit service and logs the request and
    /// reply under the endpoint's route.
    /// </summary>
    public partial class MobileServiceAdapterV1
    {
        #region Overrides

        /// <summary>
        /// None of these overrides is marked async, so each hands back PerformRequest's task as is
        /// and adds no state machine of its own. The method group is turned into a delegate bound
        /// to whatever instance mMobileServiceV1 holds when the override runs, so replacing that
        /// field affects only later calls.
        /// </summary>
        public override Task<ApiResult<PhysicalInventoryHardgoodDetail>> AddPhysicalInventoryHardgoodDetail(PhysicalInventoryHardgoodDetail detail)
        {
            // The request, the service method and the route travel as separate arguments and must
            // all belong to the same endpoint. Pairing one endpoint's method with another's route
            // still compiles whenever the types agree, and the call would then be labelled with
            // the wrong route.
            return PerformRequest(detail, mMobileServiceV1.AddPhysicalInventoryHardgoodDetail, EndpointUri.AddPhysicalInventoryHardgoodDetail);
        }

        /// <summary>
        /// AttachTag yields a Cylinder in its ApiResult. Fill, ReceiveFromVendor, Requalify,
        /// ShipToVendor, Transfer and Transition also take a Cylinder but yield only a Guid.
        /// </summary>
        public override Task<ApiResult<Cylinder>> AttachTag(Cylinder cylinder)
        {
            return PerformRequest(cylinder, mMobileServiceV1.AttachTag, EndpointUri.AttachTag);
        }

        public override Task<ApiResult<InventoryLocation>> CreateLocationFromStandard(InventoryLocation inventoryLocation)
        {
            return PerformRequest(inventoryLocation, mMobileServiceV1.CreateLocationFromStandard, EndpointUri.CreateLocationFromStandard);
        }

        public override Task<ApiResult<Guid>> Fill(Cylinder cylinder)
        {
            return PerformRequest(cylinder, mMobileServiceV1.Fill, EndpointUri.Fill);
        }

        /// <summary>
        /// LockResource and UnlockResource send and receive the same ResourceLock type. Only the
        /// delegate and the route tell them apart, so swapping either argument would reverse the
        /// operation without any compile error.
        /// </summary>
        public override Task<ApiResult<ResourceLock>> LockResource(ResourceLock resourceLock)
        {
            return PerformRequest(resourceLock, mMobileServiceV1.LockResource, EndpointUri.LockResource);
        }

        public override Task<ApiResult<Guid>> ReceiveFromVendor(Cylinder cylinder)
        {
            return PerformRequest(cylinder, mMobileServiceV1.ReceiveFromVendor, EndpointUri.ReceiveFromVendor);
        }

        /// <summary>
        /// The request is a Request&lt;ReplenishQuantity&gt; wrapper and the reply is a list.
        /// RetrieveInventory, RetrieveInventoryLocations and RetrieveFullCustomers use the same
        /// wrapper form, whereas the Search calls below each send a single object of the type they
        /// return in a list.
        /// </summary>
        public override Task<ApiResult<List<ReplenishQuantity>>> ReplenishQuantities(Request<ReplenishQuantity> request)
        {
            return PerformRequest(request, mMobileServiceV1.ReplenishQuantities, EndpointUri.ReplenishQuantities);
        }

        public override Task<ApiResult<Guid>> Requalify(Cylinder cylinder)
        {
            return PerformRequest(cylinder, mMobileServiceV1.Requalify, EndpointUri.Requalify);
        }

        /// <summary>
        /// With no request to send, only the service method and the route reach PerformRequest. The
        /// same two-argument form serves the branch, cylinder configuration, location, notes
        /// configuration, order configuration, prospects configuration, salesperson, territory and
        /// truck retrievals.
        /// </summary>
        public override Task<ApiResult<ApplicationConfiguration>> RetrieveApplicationConfiguration()
        {
            return PerformRequest(mMobileServiceV1.RetrieveApplicationConfiguration, EndpointUri.RetrieveApplicationConfiguration);
        }

        public override Task<ApiResult<List<Branch>>> RetrieveBranches()
        {
            return PerformRequest(mMobileServiceV1.RetrieveBranches, EndpointUri.RetrieveBranches);
        }

        public override Task<ApiResult<CustomerPrice>> RetrieveCustomerPrice(CustomerPrice customerPrice)
        {
            return PerformRequest(customerPrice, mMobileServiceV1.RetrieveCustomerPrice, EndpointUri.RetrieveCustomerPrice);
        }

        public override Task<ApiResult<CylinderConfiguration>> RetrieveCylinderConfiguration()
        {
            return PerformRequest(mMobileServiceV1.RetrieveCylinderConfiguration, EndpointUri.RetrieveCylinderConfiguration);
        }

        public override Task<ApiResult<List<Inventory>>> RetrieveInventory(Request<Inventory> inventory)
        {
            return PerformRequest(inventory, mMobileServiceV1.RetrieveInventory, EndpointUri.RetrieveInventory);
        }

        public override Task<ApiResult<List<InventoryLocation>>> RetrieveInventoryLocations(Request<InventoryLocation> inventoryLocations)
        {
            return PerformRequest(inventoryLocations, mMobileServiceV1.RetrieveInventoryLocations, EndpointUri.RetrieveInventoryLocations);
        }

        public override Task<ApiResult<List<Location>>> RetrieveLocations()
        {
            return PerformRequest(mMobileServiceV1.RetrieveLocations, EndpointUri.RetrieveLocations);
        }

        public override Task<ApiResult<NotesConfiguration>> RetrieveNotesConfiguration()
        {
            return PerformRequest(mMobileServiceV1.RetrieveNotesConfiguration, EndpointUri.RetrieveNotesConfiguration);
        }

        public override Task<ApiResult<OrderConfiguration>> RetrieveOrderConfiguration()
        {
            return PerformRequest(mMobileServiceV1.RetrieveOrderConfiguration, EndpointUri.RetrieveOrderConfiguration);
        }

        /// <summary>
        /// This call and RetrievePhysicalInventoryHardgoodList take the same
        /// PhysicalInventoryHardgood request. This one returns a single object and the other
        /// returns a List, so the delegate and the route alone decide which answer comes back.
        /// </summary>
        public override Task<ApiResult<PhysicalInventoryHardgood>> RetrievePhysicalInventoryHardgoodDetails(PhysicalInventoryHardgood request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrievePhysicalInventoryHardgoodDetails, EndpointUri.RetrievePhysicalInventoryHardgoodDetails);
        }

        public override Task<ApiResult<List<PhysicalInventoryHardgood>>> RetrievePhysicalInventoryHardgoodList(PhysicalInventoryHardgood request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrievePhysicalInventoryHardgoodList, EndpointUri.RetrievePhysicalInventoryHardgoodList);
        }

        public override Task<ApiResult<ProspectsConfiguration>> RetrieveProspectsConfiguration()
        {
            return PerformRequest(mMobileServiceV1.RetrieveProspectsConfiguration, EndpointUri.RetrieveProspectsConfiguration);
        }

        public override Task<ApiResult<List<Salesperson>>> RetrieveSalespeople()
        {
            return PerformRequest(mMobileServiceV1.RetrieveSalespeople, EndpointUri.RetrieveSalespeople);
        }

        public override Task<ApiResult<List<Territory>>> RetrieveTerritories()
        {
            return PerformRequest(mMobileServiceV1.RetrieveTerritories, EndpointUri.RetrieveTerritories);
        }

        public override Task<ApiResult<List<Truck>>> RetrieveTrucks()
        {
            return PerformRequest(mMobileServiceV1.RetrieveTrucks, EndpointUri.RetrieveTrucks);
        }

        public override Task<ApiResult<List<Customer>>> SearchCustomers(Customer customer)
        {
            return PerformRequest(customer, mMobileServiceV1.SearchCustomers, EndpointUri.SearchCustomers);
        }

        /// <summary>
        /// The service method must produce the same ApiResult type this override returns, here a
        /// List of Cylinder. A mismatch between the Refit method and the override shows up as a
        /// compile error rather than at run time.
        /// </summary>
        public override Task<ApiResult<List<Cylinder>>> SearchCylinders(Cylinder cylinder)
        {
            return PerformRequest(cylinder, mMobileServiceV1.SearchCylinders, EndpointUri.SearchCylinders);
        }

        public override Task<ApiResult<List<Inventory>>> SearchInventory(Inventory inventory)
        {
            return PerformRequest(inventory, mMobileServiceV1.SearchInventory, EndpointUri.SearchInventory);
        }

        public override Task<ApiResult<List<Vendor>>> SearchVendors(Vendor vendor)
        {
            return PerformRequest(vendor, mMobileServiceV1.SearchVendors, EndpointUri.SearchVendors);
        }

        /// <summary>
        /// ShipToVendor and ReceiveFromVendor take the same Cylinder and return the same
        /// ApiResult&lt;Guid&gt;, and so do Transfer and Transition below. Within each pair, only
        /// the delegate and the route differ.
        /// </summary>
        public override Task<ApiResult<Guid>> ShipToVendor(Cylinder cylinder)
        {
            return PerformRequest(cylinder, mMobileServiceV1.ShipToVendor, EndpointUri.ShipToVendor);
        }

        public override Task<ApiResult<Guid>> Transfer(Cylinder cylinder)
        {
            return PerformRequest(cylinder, mMobileServiceV1.Transfer, EndpointUri.Transfer);
        }

        public override Task<ApiResult<Guid>> Transition(Cylinder cylinder)
        {
            return PerformRequest(cylinder, mMobileServiceV1.Transition, EndpointUri.Transition);
        }

        public override Task<ApiResult<ResourceLock>> UnlockResource(ResourceLock resourceLock)
        {
            return PerformRequest(resourceLock, mMobileServiceV1.UnlockResource, EndpointUri.UnlockResource);
        }

        public override Task<ApiResult<Cylinder>> UpdateCylinder(Cylinder cylinder)
        {
            return PerformRequest(cylinder, mMobileServiceV1.UpdateCylinder, EndpointUri.UpdateCylinder);
        }

        /// <summary>
        /// This update shares both its parameter and its result type with
        /// AddPhysicalInventoryHardgoodDetail at the top of the file. Adding and updating are told
        /// apart only by the delegate and the route.
        /// </summary>
        public override Task<ApiResult<PhysicalInventoryHardgoodDetail>> UpdatePhysicalInventoryHardgoodDetail(PhysicalInventoryHardgoodDetail detail)
        {
            return PerformRequest(detail, mMobileServiceV1.UpdatePhysicalInventoryHardgoodDetail, EndpointUri.UpdatePhysicalInventoryHardgoodDetail);
        }

        /// <summary>
        /// From here on, the route is written inline instead of coming from EndpointUri. Any change
        /// to one of these routes has to be made in the string literal passed at that call.
        /// </summary>
        public override Task<ApiResult<CancelOrderResponse>> CancelOrder(CancelOrderRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.CancelOrder, "/order/v1/cancel");
        }

        /// <summary>
        /// ConvertQuoteToInvoice returns an OrderResponse, not the Order type that CreateOrder,
        /// InitiateTransfer and UpdateOrder return.
        /// </summary>
        public override Task<ApiResult<OrderResponse>> ConvertQuoteToInvoice(QuoteToInvoiceRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.ConvertQuoteToInvoice, "/order/v1/quote/convert");
        }

        /// <summary>
        /// Creating or updating a contact answers with a List of CustomerContact rather than the
        /// single contact sent. CreateNote, UpdateNote, CreateTask, UpdateTask, RetrieveNotes and
        /// RetrieveTasks likewise answer with a List of Note.
        /// </summary>
        public override Task<ApiResult<List<CustomerContact>>> CreateContact(CustomerContact contact)
        {
            return PerformRequest(contact, mMobileServiceV1.CreateContact, "/account/v1/contact/create");
        }

        public override Task<ApiResult<List<Note>>> CreateNote(Note note)
        {
            return PerformRequest(note, mMobileServiceV1.CreateNote, "/account/v1/note/create");
        }

        public override Task<ApiResult<Order>> CreateOrder(Order order)
        {
            return PerformRequest(order, mMobileServiceV1.CreateOrder, "/order/v1/create");
        }

        /// <summary>
        /// CreateProspect and UpdateProspect take the same CustomerRequest and return a Customer,
        /// so only the delegate and the route separate creating a prospect from updating one.
        /// </summary>
        public override Task<ApiResult<Customer>> CreateProspect(CustomerRequest customerRequest)
        {
            return PerformRequest(customerRequest, mMobileServiceV1.CreateProspect, "/account/v1/prospect/create");
        }

        /// <summary>
        /// A task is created from a CreateTaskRequest but updated from a plain Note in UpdateTask
        /// at the end of the file; both answer with a List of Note.
        /// </summary>
        public override Task<ApiResult<List<Note>>> CreateTask(CreateTaskRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.CreateTask, "/account/v1/task/create");
        }

        /// <summary>
        /// DeleteContact sends only an IdentityRequest, the request type RetrieveCustomerCylinders
        /// also uses, and receives a BooleanResponse.
        /// </summary>
        public override Task<ApiResult<BooleanResponse>> DeleteContact(IdentityRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.DeleteContact, "/account/v1/contact/delete");
        }

        public override Task<ApiResult<BooleanResponse>> EmailFaxConfirmation(OrderConfirmationRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.EmailFaxConfirmation, "/order/v1/confirmation/send");
        }

        public override Task<ApiResult<PreauthorizationResponse>> ExecutePreauthorization(PreAuthorization preAuthorization)
        {
            return PerformRequest(preAuthorization, mMobileServiceV1.ExecutePreauthorization, "/order/v1/creditcard/preauthorize");
        }

        public override Task<ApiResult<Order>> InitiateTransfer(Order order)
        {
            return PerformRequest(order, mMobileServiceV1.InitiateTransfer, "/order/v1/transfer/initiate");
        }

        /// <summary>
        /// LoadTruck and UnloadTruck share TruckLoadUnloadRequest and BooleanResponse. The delegate
        /// and the route, '/truck/v1/load' versus '/truck/v1/unload', are the only difference
        /// between them.
        /// </summary>
        public override Task<ApiResult<BooleanResponse>> LoadTruck(TruckLoadUnloadRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.LoadTruck, "/truck/v1/load");
        }

        public override Task<ApiResult<PriceResponse>> PriceTimsInventory(PriceRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.PriceTimsInventory, "/inventory/v1/price");
        }

        public override Task<ApiResult<BooleanResponse>> PrintPickingTicket(PrintPickingTicketRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.PrintPickingTicket, "/order/v1/pickingticket/print");
        }

        public override Task<ApiResult<BooleanResponse>> RecordCustomerInteraction(CustomerInteractionRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RecordCustomerInteraction, "/account/v1/interaction/record");
        }

        public override Task<ApiResult<CustomerAutoPayResponse>> RetrieveAccountAutoPay(AutoPayRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveAccountAutoPay, "/account/v1/autopay/retrieve");
        }

        public override Task<ApiResult<CustomerAccountsReceivableDocumentResponse>> RetrieveCustomerArDocuments(CustomerArDocumentRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveCustomerArDocuments, "/account/v1/ardocuments/retrieve");
        }

        public override Task<ApiResult<CustomerContracts>> RetrieveCustomerContracts(CustomerContractsRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveCustomerContracts, "/account/v1/contracts/retrieve");
        }

        public override Task<ApiResult<List<CylinderBalanceSummary>>> RetrieveCustomerCylinderSummaries(CylinderBalanceRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveCustomerCylinderSummaries, "/account/v1/cylinders/summaries/retrieve");
        }

        public override Task<ApiResult<CylinderResponse>> RetrieveCustomerCylinders(IdentityRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveCustomerCylinders, "/account/v1/cylinders/retrieve");
        }

        public override Task<ApiResult<List<Inventory>>> RetrieveExactInventory(ExactInventoryRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveExactInventory, "/inventory/v1/exact/retrieve");
        }

        /// <summary>
        /// The customer ids arrive already wrapped in a Request&lt;Guid&gt;, so a caller holding a
        /// list has to build that wrapper first. The route '/account/v1/retrieve' has no segment
        /// after the version, unlike every other account route in this file.
        /// </summary>
        public override Task<ApiResult<List<Customer>>> RetrieveFullCustomers(Request<Guid> customerIds)
        {
            return PerformRequest(customerIds, mMobileServiceV1.RetrieveFullCustomers, "/account/v1/retrieve");
        }

        public override Task<ApiResult<MatchingInventoryResponse>> RetrieveMatchingInventory(MatchingInventoryRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveMatchingInventory, "/inventory/v1/matching/retrieve");
        }

        /// <summary>
        /// RetrieveNotes and RetrieveTasks use different request types and different routes
        /// ('note/retrieve' versus 'task/retrieve') but both return a List of Note.
        /// </summary>
        public override Task<ApiResult<List<Note>>> RetrieveNotes(CustomerNoteRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveNotes, "/account/v1/note/retrieve");
        }

        public override Task<ApiResult<OpenOrdersResponse>> RetrieveOpenOrders(OpenOrdersRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveOpenOrders, "/order/v1/open/retrieve");
        }

        public override Task<ApiResult<Order>> RetrieveOrder(OrderRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveOrder, "/order/v1/retrieve");
        }

        public override Task<ApiResult<CreditCardTransactionResponse>> RetrieveOrderCreditCardTransactions(CreditCardTransactionRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveOrderCreditCardTransactions, "/order/v1/creditcard/transactions/retrieve");
        }

        public override Task<ApiResult<List<OrderHistory>>> RetrieveOrderHistory(OrderHistoryRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveOrderHistory, "/order/v1/history/retrieve");
        }

        public override Task<ApiResult<ProspectsListResponse>> RetrieveProspects(ProspectsListRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveProspects, "/account/v1/prospect/retrieve");
        }

        public override Task<ApiResult<QuickOrderResponse>> RetrieveQuickOrders(QuickOrderRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveQuickOrders, "/order/v1/quickorder/retrieve");
        }

        public override Task<ApiResult<List<Note>>> RetrieveTasks(CustomerTaskRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveTasks, "/account/v1/task/retrieve");
        }

        public override Task<ApiResult<TaxCodeResponse>> RetrieveTaxCodes(TaxCodeRequest request)
        {
            // RetrieveTaxCodes is the only call here under a '/configuration/v1' route.
            return PerformRequest(request, mMobileServiceV1.RetrieveTaxCodes, "/configuration/v1/taxcode/retrieve");
        }

        public override Task<ApiResult<TruckBaseStockResponse>> RetrieveTruckBaseStock(TruckBaseStockRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveTruckBaseStock, "/truck/v1/basestock/retrieve");
        }

        public override Task<ApiResult<TruckInventoryResponse>> RetrieveTruckInventory(TruckInventoryRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveTruckInventory, "/truck/v1/inventory/retrieve");
        }

        public override Task<ApiResult<TruckLocationResponse>> RetrieveTruckLocation(TruckLocationRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveTruckLocation, "/truck/v1/location/retrieve");
        }

        /// <summary>
        /// Each truck retrieval has its own request and response pair, so the request type already
        /// pins down which of the four truck calls applies.
        /// </summary>
        public override Task<ApiResult<TruckOrdersResponse>> RetrieveTruckOrders(TruckOrdersRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.RetrieveTruckOrders, "/truck/v1/orders/retrieve");
        }

        public override Task<ApiResult<BooleanResponse>> SaveReceiptMarkup(SaveReceiptsRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.SaveReceiptMarkup, "/order/v1/receipt/save");
        }

        public override Task<ApiResult<List<Customer>>> SearchTimsCustomers(CustomersListRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.SearchTimsCustomers, "/account/v1/list/search");
        }

        public override Task<ApiResult<BooleanResponse>> UnloadTruck(TruckLoadUnloadRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.UnloadTruck, "/truck/v1/unload");
        }

        public override Task<ApiResult<List<CustomerContact>>> UpdateContact(CustomerContact contact)
        {
            return PerformRequest(contact, mMobileServiceV1.UpdateContact, "/account/v1/contact/update");
        }

        public override Task<ApiResult<List<Note>>> UpdateNote(Note note)
        {
            return PerformRequest(note, mMobileServiceV1.UpdateNote, "/account/v1/note/update");
        }

        public override Task<ApiResult<Order>> UpdateOrder(Order order)
        {
            return PerformRequest(order, mMobileServiceV1.UpdateOrder, "/order/v1/update");
        }

        /// <summary>
        /// Like RetrieveOrderHistory, this order call answers with a List; here it is a List of
        /// OrderHandheldStatusResponse.
        /// </summary>
        public override Task<ApiResult<List<OrderHandheldStatusResponse>>> UpdateOrderHeaderStatus(OrderHandheldStatusUpdateRequest request)
        {
            return PerformRequest(request, mMobileServiceV1.UpdateOrderHeaderStatus, "/order/v1/status/update");
        }

        public override Task<ApiResult<Customer>> UpdateProspect(CustomerRequest customerRequest)
        {
            return PerformRequest(customerRequest, mMobileServiceV1.UpdateProspect, "/account/v1/prospect/update");
        }

        /// <summary>
        /// UpdateTask and UpdateNote both send a Note and both return a List of Note. The delegate
        /// and the route alone decide whether the server updates a note or a task.
        /// </summary>
        public override Task<ApiResult<List<Note>>> UpdateTask(Note task)
        {
            return PerformRequest(task, mMobileServiceV1.UpdateTask, "/account/v1/task/update");
        }

        #endregion
    }
}
