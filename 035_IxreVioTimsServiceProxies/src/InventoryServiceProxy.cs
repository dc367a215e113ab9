/*
 * Forwards inventory, location, pricing, cylinder and physical-inventory hardgood operations to
 * the TimsMobileService and returns each outcome wrapped in a Result. Every method follows one
 * pattern: it wraps the service call in a lambda and hands it to ApiInvoker.ExecuteApiAction,
 * together with HandleApiException of the matching type and an error constant specific to that
 * operation. ApiInvoker, TimsMobileService and HandleApiException are not declared here, so they
 * come from BaseServiceProxy, and this class keeps no state of its own. The methods do not depend
 * on one another and need no call order.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.ServiceProxies.Contracts;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxreVio.Tims.ServiceProxies
{
    /// <summary>
    /// Inventory service proxy impelementation
    /// </summary>
    public class InventoryServiceProxy : BaseServiceProxy, IInventoryServiceProxy
    {

        /// <summary>
        /// Inserts the detail.
        /// </summary>
        /// <param name="detail">Detail to be inserted.</param>
        /// <returns>Returns the detail at the end the insert operation.</returns>
        public async Task<Result<PhysicalInventoryHardgoodDetail>> AddPhysicalInventoryHardgoodDetail(
            PhysicalInventoryHardgoodDetail detail)
        {
            // The lambda defers the service call, so ExecuteApiAction decides when it runs and
            // what happens if it fails. ConfigureAwait(false) affects only this method's own
            // continuation, which does nothing but hand back the result, so it need not resume on
            // the caller's captured context.
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.AddPhysicalInventoryHardgoodDetail(detail),
                this.HandleApiException<PhysicalInventoryHardgoodDetail>,
                ServiceProxyConstants.AddPhysicalInventoryHardgoodDetailWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<Result<InventoryLocation>> CreateLocationFromStandard(InventoryLocation inventoryLocation)
        {
            // No null check is made here; the location is forwarded to the service call as is.
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.CreateLocationFromStandard(inventoryLocation),
                this.HandleApiException<InventoryLocation>,
                ServiceProxyConstants.CreateLocationFromStandardWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<Result<PriceResponse>> PriceTimsInventory(PriceRequest request)
        {
            // HandleApiException takes the same type argument as the method's Result type. If a
            // return type changes, change that type argument and the lambda's result type
            // together.
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.PriceTimsInventory(request),
                this.HandleApiException<PriceResponse>,
                ServiceProxyConstants.PriceTimsInventoryWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<Result<CustomerPrice>> RetrieveCustomerPrice(CustomerPrice customerPrice)
        {
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.RetrieveCustomerPrice(customerPrice),
                this.HandleApiException<CustomerPrice>,
                ServiceProxyConstants.RetrieveCustomerPriceWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// This proxy method is named RetrieveCylinder, but it calls SearchCylinders and reports
        /// with the GetCylinder error constant, so a search by any one of those names misses the
        /// others.
        /// </summary>
        public async Task<Result<List<Cylinder>>> RetrieveCylinder(Cylinder cylinder)
        {
            // A single Cylinder goes in and a list of Cylinder comes back.
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.SearchCylinders(cylinder),
                this.HandleApiException<List<Cylinder>>,
                ServiceProxyConstants.GetCylinderWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<Result<List<Inventory>>> RetrieveExactInventory(ExactInventoryRequest request)
        {
            // The error constant is named GetExactInventory rather than after
            // RetrieveExactInventory.
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.RetrieveExactInventory(request),
                this.HandleApiException<List<Inventory>>,
                ServiceProxyConstants.GetExactInventoryWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<Result<List<Inventory>>> RetrieveInventory(Request<Inventory> inventory)
        {
            // Takes a Request wrapper around Inventory, unlike SearchInventory, which passes a
            // bare Inventory. Both return a list of Inventory but use different service methods
            // and error constants.
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.RetrieveInventory(inventory),
                this.HandleApiException<List<Inventory>>,
                ServiceProxyConstants.RetrieveInventoryWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<Result<List<InventoryLocation>>> RetrieveInventoryLocations(
            Request<InventoryLocation> inventoryLocations)
        {
            // As with RetrieveInventory, the Request wrapper is passed through untouched, and the
            // result is a list of locations.
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.RetrieveInventoryLocations(inventoryLocations),
                this.HandleApiException<List<InventoryLocation>>,
                ServiceProxyConstants.RetrieveInventoryLocationsWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<Result<MatchingInventoryResponse>> RetrieveMatchingInventory(MatchingInventoryRequest request)
        {
            // Returns one MatchingInventoryResponse object rather than a list, and reports with
            // the GetMatchingInventory constant.
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.RetrieveMatchingInventory(request),
                this.HandleApiException<MatchingInventoryResponse>,
                ServiceProxyConstants.GetMatchingInventoryWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Gets the physical inventory hardgood details by criteria passed.
        /// </summary>
        /// <param name="physicalInventoryHardgood">Service request</param>
        /// <returns>Returned result from service.</returns>
        public async Task<Result<PhysicalInventoryHardgood>> RetrievePhysicalInventoryHardgoodDetails(
            PhysicalInventoryHardgood physicalInventoryHardgood)
        {
            // Returns a single hardgood, while RetrievePhysicalInventoryHardgoodList takes the
            // same argument type and returns a list. Each method uses its own service call and its
            // own error constant.
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.RetrievePhysicalInventoryHardgoodDetails(physicalInventoryHardgood),
                this.HandleApiException<PhysicalInventoryHardgood>,
                ServiceProxyConstants.RetrievePhysicalInventoryHardgoodWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<Result<List<PhysicalInventoryHardgood>>> RetrievePhysicalInventoryHardgoodList(
            PhysicalInventoryHardgood physicalInventoryHardgood)
        {
            // The list counterpart of RetrievePhysicalInventoryHardgoodDetails, with the same
            // input type and a List result.
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.RetrievePhysicalInventoryHardgoodList(physicalInventoryHardgood),
                this.HandleApiException<List<PhysicalInventoryHardgood>>,
                ServiceProxyConstants.RetrievePhysicalInventoryHardgoodListWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<Result<List<Inventory>>> SearchInventory(Inventory inventory)
        {
            // The error constant here is SearchTimsInventory, not one named SearchInventory.
            return await this.ApiInvoker.ExecuteApiAction(
               () => this.TimsMobileService.SearchInventory(inventory),
               this.HandleApiException<List<Inventory>>,
               ServiceProxyConstants.SearchTimsInventoryWebExceptionError)
               .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Update the detail.
        /// </summary>
        /// <param name="detail">Detail to be updated.</param>
        /// <returns>Returns the detail at the end the update operation.</returns>
        public async Task<Result<PhysicalInventoryHardgoodDetail>> UpdatePhysicalInventoryHardgoodDetail(
            PhysicalInventoryHardgoodDetail detail)
        {
            // Mirrors AddPhysicalInventoryHardgoodDetail, with the same argument and result types.
            // Only the service method and the error constant differ.
            return await this.ApiInvoker.ExecuteApiAction(
                () => this.TimsMobileService.UpdatePhysicalInventoryHardgoodDetail(detail),
                this.HandleApiException<PhysicalInventoryHardgoodDetail>,
                ServiceProxyConstants.UpdatePhysicalInventoryHardgoodDetailWebExceptionError)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

    }
}
