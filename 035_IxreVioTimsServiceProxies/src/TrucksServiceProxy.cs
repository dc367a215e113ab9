using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.ServiceProxies;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;

namespace IxreVio.Tims.ServiceProxies
{
    /// <summary>
    /// Every member is async and throws. Callers therefore always get a faulted task, never a
    /// Result.
    /// </summary>
    public class TrucksServiceProxy : BaseServiceProxy, ITrucksServiceProxy
    {
        /// <summary>
        /// The exception is raised when the task is awaited, not when the method is called, so a
        /// try block around the call alone does not catch it.
        /// </summary>
        public async Task<Result<BooleanResponse>> LoadTruck(TruckLoadUnloadRequest request)
        {
            throw new Exception();
        }
        
        public async Task<Result<TruckBaseStockResponse>> RetrieveTruckBaseStock(Guid truckId)
        {
            throw new Exception();
        }

        public async Task<Result<TruckInventoryResponse>> RetrieveTruckInventory(Guid truckId)
        {
            throw new Exception();
        }

        public async Task<Result<TruckLocationResponse>> RetrieveTruckLocation(TruckLocationRequest request)
        {
            throw new Exception();
        }

        public async Task<Result<TruckOrdersResponse>> RetrieveTruckOrders(Guid truckId)
        {
            throw new Exception();
        }

        public async Task<Result<BooleanResponse>> UnloadTruck(TruckLoadUnloadRequest request)
        {
            throw new Exception();
        }
    }
}
