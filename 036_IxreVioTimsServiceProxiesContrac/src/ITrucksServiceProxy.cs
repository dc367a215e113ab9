/*
 * Declares the truck operations. LoadTruck and UnloadTruck share TruckLoadUnloadRequest and return
 * a BooleanResponse. Base stock, inventory and orders are read by truck Guid, and location through
 * a request object. The aliases TruckInventoryRequest and TruckOrderRequest are bound to the Tims
 * TruckInventoryResponse and TruckOrdersResponse models and appear only as return payloads.
 */
using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using BooleanResponse = IxreVio.Tims.Models.BooleanResponse;
using TruckBaseStockResponse = IxreVio.Tims.Models.TruckBaseStockResponse;
using TruckLoadUnloadRequest = IxreVio.Tims.Models.TruckLoadUnloadRequest;
using TruckInventoryRequest = IxreVio.Tims.Models.TruckInventoryResponse;
using TruckLocationRequest = IxreVio.Tims.Models.TruckLocationRequest;
using TruckLocationResponse = IxreVio.Tims.Models.TruckLocationResponse;
using TruckOrderRequest = IxreVio.Tims.Models.TruckOrdersResponse;

namespace IxreVio.Tims.ServiceProxies.Contracts
{
    public interface ITrucksServiceProxy
    {
        Task<Result<BooleanResponse>> LoadTruck(TruckLoadUnloadRequest request);
        Task<Result<TruckBaseStockResponse>> RetrieveTruckBaseStock(Guid truckId);
        Task<Result<TruckInventoryRequest>> RetrieveTruckInventory(Guid truckId);
        Task<Result<TruckLocationResponse>> RetrieveTruckLocation(TruckLocationRequest request);
        Task<Result<TruckOrderRequest>> RetrieveTruckOrders(Guid truckId);
        Task<Result<BooleanResponse>> UnloadTruck(TruckLoadUnloadRequest request);
    }
}
