/*
 * Maps truck operations onto the mobile service: each method forwards or builds a request, passes
 * a lambda that calls TimsMobileService to ApiInvoker.ExecuteApiAction with a HandleApiException
 * handler typed to the response and an error constant for that operation, then awaits the result
 * without returning to the captured context. The methods share no state, so they can be called in
 * any order.
 */
using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.ServiceProxies;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;

namespace IxreVio.Tims.ServiceProxies
{
    /// <summary>
    /// Truck calls to the mobile service; failures come back as a Result, not as an exception.
    /// </summary>
    public class TrucksServiceProxy : BaseServiceProxy, ITrucksServiceProxy
    {
        /// <summary>
        /// Load and unload take the same TruckLoadUnloadRequest and both return a BooleanResponse;
        /// only the service method and the error constant differ.
        /// </summary>
        public async Task<Result<BooleanResponse>> LoadTruck(TruckLoadUnloadRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.LoadTruck(request),
                HandleApiException<BooleanResponse>, ServiceProxyConstants.LoadTruckWebExceptionError).ConfigureAwait(false);
        }
        
        public async Task<Result<TruckBaseStockResponse>> RetrieveTruckBaseStock(Guid truckId)
        {
            // Only the truck id crosses the call; the request object is created inside the lambda,
            // so it is built at the moment the invoker runs the call.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveTruckBaseStock(new TruckBaseStockRequest { TruckId = truckId }),
                HandleApiException<TruckBaseStockResponse>, ServiceProxyConstants.RetrieveTruckBaseStockWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<TruckInventoryResponse>> RetrieveTruckInventory(Guid truckId)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveTruckInventory(new TruckInventoryRequest { TruckId = truckId }),
                HandleApiException<TruckInventoryResponse>, ServiceProxyConstants.RetrieveTruckInventoryWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<TruckLocationResponse>> RetrieveTruckLocation(TruckLocationRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveTruckLocation(request),
                HandleApiException<TruckLocationResponse>, ServiceProxyConstants.RetrieveTruckLocationWebExceptionError).ConfigureAwait(false);
        }

        /// <summary>
        /// Asks for the truck's orders shipping today.
        /// </summary>
        public async Task<Result<TruckOrdersResponse>> RetrieveTruckOrders(Guid truckId)
        {
            // ShipDate is DateTime.Today, the local date with its time set to 00:00, and it is
            // read when the lambda runs; a call started at 23:59 that runs after midnight asks for
            // the next day.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveTruckOrders(new TruckOrdersRequest { TruckId = truckId, ShipDate = DateTime.Today }),
                HandleApiException<TruckOrdersResponse>, ServiceProxyConstants.RetrieveTruckOrdersWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<BooleanResponse>> UnloadTruck(TruckLoadUnloadRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.UnloadTruck(request),
                HandleApiException<BooleanResponse>, ServiceProxyConstants.UnloadTruckWebExceptionError).ConfigureAwait(false);
        }
    }
}
