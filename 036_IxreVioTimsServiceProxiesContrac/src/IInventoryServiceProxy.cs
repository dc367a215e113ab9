/*
 * Declares the inventory, pricing and physical-count operations. An alias pins Cylinder to the
 * MobileCore.Core model, while the other payloads are Tims models. Lookups come in three input
 * styles. SearchInventory and RetrieveCylinder take a plain model of the same type they return in
 * a list. RetrieveExactInventory, RetrieveMatchingInventory and PriceTimsInventory take dedicated
 * request types. RetrieveInventory and RetrieveInventoryLocations take the generic Request
 * wrapper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;

using Cylinder = IxreVio.MobileCore.Core.Cylinder;
using Inventory = IxreVio.Tims.Models.Inventory;
using CustomerPrice = IxreVio.Tims.Models.CustomerPrice;
using ExactInventoryRequest = IxreVio.Tims.Models.ExactInventoryRequest;
using PhysicalInventoryHardgood = IxreVio.Tims.Models.PhysicalInventoryHardgood;
using PhysicalInventoryHardgoodDetail = IxreVio.Tims.Models.PhysicalInventoryHardgoodDetail;
using PriceRequest = IxreVio.Tims.Models.PriceRequest;
using PriceResponse = IxreVio.Tims.Models.PriceResponse;
using InventoryLocation = IxreVio.Tims.Models.InventoryLocation;
using MatchingInventoryRequest = IxreVio.Tims.Models.MatchingInventoryRequest;
using MatchingInventoryResponse = IxreVio.Tims.Models.MatchingInventoryResponse;

namespace IxreVio.Tims.ServiceProxies.Contracts
{
    public interface IInventoryServiceProxy
    {
        Task<Result<PhysicalInventoryHardgoodDetail>> AddPhysicalInventoryHardgoodDetail(PhysicalInventoryHardgoodDetail detail);

        /// <summary>
        /// Takes one InventoryLocation and returns one InventoryLocation.
        /// </summary>
        Task<Result<InventoryLocation>> CreateLocationFromStandard(InventoryLocation inventoryLocation);
        
        Task<Result<PriceResponse>> PriceTimsInventory(PriceRequest request);

        Task<Result<CustomerPrice>> RetrieveCustomerPrice(CustomerPrice customerPrice);

        Task<Result<List<Cylinder>>> RetrieveCylinder(Cylinder cylinder);

        Task<Result<List<Inventory>>> RetrieveExactInventory(ExactInventoryRequest request);

        Task<Result<List<Inventory>>> RetrieveInventory(Request<Inventory> inventory);

        Task<Result<List<InventoryLocation>>> RetrieveInventoryLocations(Request<InventoryLocation> inventoryLocations);

        Task<Result<MatchingInventoryResponse>> RetrieveMatchingInventory(MatchingInventoryRequest request);

        /// <summary>
        /// The list call and the details call both take a PhysicalInventoryHardgood; one returns
        /// many and the other returns one. Detail lines are added or updated one
        /// PhysicalInventoryHardgoodDetail at a time, and each call returns a detail of the same
        /// type.
        /// </summary>
        Task<Result<PhysicalInventoryHardgood>> RetrievePhysicalInventoryHardgoodDetails(PhysicalInventoryHardgood physicalInventoryHardgood);

        Task<Result<List<PhysicalInventoryHardgood>>> RetrievePhysicalInventoryHardgoodList(PhysicalInventoryHardgood physicalInventoryHardgood);

        Task<Result<List<Inventory>>> SearchInventory(Inventory inventory);

        Task<Result<PhysicalInventoryHardgoodDetail>> UpdatePhysicalInventoryHardgoodDetail(PhysicalInventoryHardgoodDetail detail);
    }
}
