using IxreVio.MobileCore.Core;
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
    /// Refit interface behind IMobileServiceAdapter. Every route is relative to the base address
    /// the client is built with.
    /// </summary>
    public interface IMobileServiceV1
    {
        /// <summary>
        /// The bare "Bearer" value gets a token appended only when the Refit settings supply an
        /// authorization header value getter. Every method repeats this header, so a new endpoint
        /// needs it too.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/physicalinventory/v1/hardgood/add")]
        Task<ApiResult<PhysicalInventoryHardgoodDetail>> AddPhysicalInventoryHardgoodDetail([Body]PhysicalInventoryHardgoodDetail detail);

        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/tag/attach")]
        Task<ApiResult<Cylinder>> AttachTag([Body]Cylinder cylinder);

        [Headers("Authorization: Bearer")]
        [Post("/inventory/v1/location/createfromstandard")]
        Task<ApiResult<InventoryLocation>> CreateLocationFromStandard([Body]InventoryLocation inventoryLocation);

        /// <summary>
        /// Cylinder operations post the whole Cylinder as the JSON body and return a Guid. Refit
        /// must deserialize the response into ApiResult&lt;Guid&gt;.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/fill")]
        Task<ApiResult<Guid>> Fill([Body]Cylinder cylinder);

        /// <summary>
        /// Lock and unlock are separate POST routes under /utilities, and both carry a ResourceLock
        /// body.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/utilities/v1/resource/lock")]
        Task<ApiResult<ResourceLock>> LockResource([Body]ResourceLock resourceLock);

        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/vendor/receivefrom")]
        Task<ApiResult<Guid>> ReceiveFromVendor([Body]Cylinder cylinder);

        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/quantities/replenish")]
        Task<ApiResult<List<ReplenishQuantity>>> ReplenishQuantities([Body]Request<ReplenishQuantity> request);

        [Headers("Authorization: Bearer")]
        [Post("/cylinder/v1/requalify")]
        Task<ApiResult<Guid>> Requalify([Body]Cylinder cylinder);

        /// <summary>
        /// Configuration reads are GETs with no body. Any filtering comes only from the route and
        /// the token.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/application")]
        Task<ApiResult<ApplicationConfiguration>> RetrieveApplicationConfiguration();

        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/branch")]
        Task<ApiResult<List<Branch>>> RetrieveBranches();

        /// <summary>
        /// This route puts the version segment first, unlike the other routes. Keep it as written
        /// when changing routes, because the server path must match exactly.
        /// </summary>
        [Headers("Authorization: Bearer")]
        [Post("/v1/account/inventory/price")]
        Task<ApiResult<CustomerPrice>> RetrieveCustomerPrice([Body]CustomerPrice customerPrice);

        [Headers("Authorization: Bearer")]
        [Get("/configuration/v1/cylinder")]
        Task<ApiResult<CylinderConfiguration>> RetrieveCylinderConfiguration();

        /// <summary>
        /// Retrieve routes post a Request&lt;T&gt; wrapper, while the search routes below post a
        /// bare model as the criteria.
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
        /// Details and list retrieval post the same PhysicalInventoryHardgood type to different
        /// routes. Only the route decides whether one record or a list comes back.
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
        /// Customer search posts to /account, not /customer, so the route and the model name differ
        /// here.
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
    }
}
