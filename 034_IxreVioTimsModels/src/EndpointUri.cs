/*
 * Relative endpoint paths for the service API, each paired with the types used to call it. The
 * string constants name the paths, and UriToRequestResponseType maps each path to a tuple. The
 * tuple's first item is the request body type, and its second is the reply type, which is always
 * an ApiResult wrapper. A caller can look a path up to learn what to send and what comes back, so
 * a new endpoint needs both a constant and a matching dictionary entry.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Each path begins with a slash and carries no host or scheme.
    /// </summary>
    public static class EndpointUri
    {
        /// <summary>
        /// These are const fields, so their values are compiled into any assembly that uses them;
        /// changing a path needs those assemblies rebuilt.
        /// </summary>
        public const string AddPhysicalInventoryHardgoodDetail = "/physicalinventory/v1/hardgood/add";
        public const string AttachTag = "/cylinder/v1/tag/attach";
        public const string CreateLocationFromStandard = "/inventory/v1/location/createfromstandard";
        /// <summary>
        /// Fill, ReceiveFromVendor, Requalify, ShipToVendor, Transfer and Transition each send a
        /// Cylinder and get back ApiResult&lt;Guid&gt; rather than the updated cylinder.
        /// </summary>
        public const string Fill = "/cylinder/v1/fill";
        /// <summary>
        /// LockResource and UnlockResource both use ResourceLock as the request and as the result
        /// payload.
        /// </summary>
        public const string LockResource = "/utilities/v1/resource/lock";
        public const string ReceiveFromVendor = "/cylinder/v1/vendor/receivefrom";
        /// <summary>
        /// ReplenishQuantities, RetrieveInventory and RetrieveInventoryLocations send a
        /// Request&lt;T&gt; wrapper instead of a bare entity, and each gets back a list.
        /// </summary>
        public const string ReplenishQuantities = "/cylinder/v1/quantities/replenish";
        public const string Requalify = "/cylinder/v1/requalify";
        /// <summary>
        /// Every /configuration/v1 path is mapped with null as its request type, so Item1 is null
        /// for them; code that calls members on Item1 must check for null first.
        /// </summary>
        public const string RetrieveApplicationConfiguration = "/configuration/v1/application";
        public const string RetrieveBranches = "/configuration/v1/branch";
        public const string RetrieveCustomerPrice = "/v1/account/inventory/price";
        public const string RetrieveCylinderConfiguration = "/configuration/v1/cylinder";
        public const string RetrieveInventory = "/inventory/v1/retrieve";
        public const string RetrieveInventoryLocations = "/inventory/v1/location/retrieve";
        public const string RetrieveLocations = "/configuration/v1/location";
        public const string RetrieveNotesConfiguration = "/configuration/v1/notes";
        public const string RetrieveOrderConfiguration = "/configuration/v1/order";
        /// <summary>
        /// The details and list paths both send a PhysicalInventoryHardgood; details returns one
        /// object, while list returns a List of them.
        /// </summary>
        public const string RetrievePhysicalInventoryHardgoodDetails = "/physicalinventory/v1/hardgood/details/retrieve";
        public const string RetrievePhysicalInventoryHardgoodList = "/physicalinventory/v1/hardgood/list/retrieve";
        public const string RetrieveProspectsConfiguration = "/configuration/v1/prospects";
        public const string RetrieveSalespeople = "/configuration/v1/salesperson";
        public const string RetrieveTerritories = "/configuration/v1/territory";
        public const string RetrieveTrucks = "/configuration/v1/truck";
        /// <summary>
        /// Each search path sends one entity object of its type and gets back an ApiResult holding
        /// a list of that type.
        /// </summary>
        public const string SearchCustomers = "/account/v1/search";
        public const string SearchCylinders = "/cylinder/v1/search";
        public const string SearchInventory = "/inventory/v1/search";
        public const string SearchVendors = "/payables/v1/vendor/search";
        public const string ShipToVendor = "/cylinder/v1/vendor/shipto";
        public const string Transfer = "/cylinder/v1/transfer";
        public const string Transition = "/cylinder/v1/transition";
        public const string UnlockResource = "/utilities/v1/resource/unlock";
        public const string UpdateCylinder = "/cylinder/v1/update";
        public const string UpdatePhysicalInventoryHardgoodDetail = "/physicalinventory/v1/hardgood/update";

        /// <summary>
        /// A public static mutable field, so any code can add or replace entries at runtime. A
        /// duplicate key in this initializer makes Add throw during type initialization, so each
        /// constant may appear only once. The indexer throws KeyNotFoundException for a path with
        /// no entry, while TryGetValue returns false.
        /// </summary>
        public static Dictionary<string, Tuple<Type, Type>> UriToRequestResponseType = new Dictionary<string, Tuple<Type, Type>> {
            { AddPhysicalInventoryHardgoodDetail, new Tuple<Type, Type>(typeof(PhysicalInventoryHardgoodDetail), typeof(ApiResult<PhysicalInventoryHardgoodDetail>)) },
            { AttachTag, new Tuple<Type, Type>(typeof(Cylinder), typeof(ApiResult<Cylinder>)) },
            { CreateLocationFromStandard, new Tuple<Type, Type>(typeof(InventoryLocation), typeof(ApiResult<InventoryLocation>)) },
            { Fill, new Tuple<Type, Type>(typeof(Cylinder), typeof(ApiResult<Guid>)) },
            { LockResource, new Tuple<Type, Type>(typeof(ResourceLock), typeof(ApiResult<ResourceLock>)) },
            { ReceiveFromVendor, new Tuple<Type, Type>(typeof(Cylinder), typeof(ApiResult<Guid>)) },
            { ReplenishQuantities, new Tuple<Type, Type>(typeof(Request<ReplenishQuantity>), typeof(ApiResult<List<ReplenishQuantity>>)) },
            { Requalify, new Tuple<Type, Type>(typeof(Cylinder), typeof(ApiResult<Guid>)) },
            { RetrieveApplicationConfiguration, new Tuple<Type, Type>(null, typeof(ApiResult<ApplicationConfiguration>)) },
            { RetrieveBranches, new Tuple<Type, Type>(null, typeof(ApiResult< List<Branch>>)) },
            { RetrieveCustomerPrice, new Tuple<Type, Type>(typeof(CustomerPrice), typeof(ApiResult<CustomerPrice>)) },
            { RetrieveCylinderConfiguration, new Tuple<Type, Type>(null, typeof(ApiResult<CylinderConfiguration>)) },
            { RetrieveInventory, new Tuple<Type, Type>(typeof(Request<Inventory>), typeof(ApiResult<List<Inventory>>)) },
            { RetrieveInventoryLocations, new Tuple<Type, Type>(typeof(Request<InventoryLocation>), typeof(ApiResult<List<InventoryLocation>>)) },
            { RetrieveLocations, new Tuple<Type, Type>(null, typeof(ApiResult<List<Location>>)) },
            { RetrieveNotesConfiguration, new Tuple<Type, Type>(null, typeof(ApiResult<NotesConfiguration>)) },
            { RetrieveOrderConfiguration, new Tuple<Type, Type>(null, typeof(ApiResult<OrderConfiguration>)) },
            { RetrievePhysicalInventoryHardgoodDetails, new Tuple<Type, Type>(typeof(PhysicalInventoryHardgood), typeof(ApiResult<PhysicalInventoryHardgood>)) },
            { RetrievePhysicalInventoryHardgoodList, new Tuple<Type, Type>(typeof(PhysicalInventoryHardgood), typeof(ApiResult<List<PhysicalInventoryHardgood>>)) },
            { RetrieveProspectsConfiguration, new Tuple<Type, Type>(null, typeof(ApiResult<ProspectsConfiguration>)) },
            { RetrieveSalespeople, new Tuple<Type, Type>(null, typeof(ApiResult< List<Salesperson>>)) },
            { RetrieveTerritories, new Tuple<Type, Type>(null, typeof(ApiResult<List<Territory>>)) },
            { RetrieveTrucks, new Tuple<Type, Type>(null, typeof(ApiResult<List<Truck>>)) },
            { SearchCustomers, new Tuple<Type, Type>(typeof(Customer), typeof(ApiResult<List<Customer>>)) },
            { SearchCylinders, new Tuple<Type, Type>(typeof(Cylinder), typeof(ApiResult<List<Cylinder>>)) },
            { SearchInventory, new Tuple<Type, Type>(typeof(Inventory), typeof(ApiResult<List<Inventory>>)) },
            { SearchVendors, new Tuple<Type, Type>(typeof(Vendor), typeof(ApiResult<List<Vendor>>)) },
            { ShipToVendor, new Tuple<Type, Type>(typeof(Cylinder), typeof(ApiResult<Guid>)) },
            { Transfer, new Tuple<Type, Type>(typeof(Cylinder), typeof(ApiResult<Guid>)) },
            { Transition, new Tuple<Type, Type>(typeof(Cylinder), typeof(ApiResult<Guid>)) },
            { UnlockResource, new Tuple<Type, Type>(typeof(ResourceLock), typeof(ApiResult<ResourceLock>)) },
            { UpdateCylinder, new Tuple<Type, Type>(typeof(Cylinder), typeof(ApiResult<Cylinder>)) },
            { UpdatePhysicalInventoryHardgoodDetail, new Tuple<Type, Type>(typeof(PhysicalInventoryHardgoodDetail), typeof(ApiResult<PhysicalInventoryHardgoodDetail>)) }
        };
    }
}
