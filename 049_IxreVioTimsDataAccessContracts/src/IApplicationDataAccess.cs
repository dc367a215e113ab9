/*
 * Extends the MobileCore application store with typed SaveConfiguration overloads and a
 * pending-order slot: InsertPendingOrder stores an order and SelectPendingOrder reads one back.
 */
using IxreVio.MobileCore.Models;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// The app-level key/value store with the Tims configurations and the pending order.
    /// </summary>
    public interface IApplicationDataAccess : MobileCore.Interfaces.Sqlite.IApplicationDataAccess
    {
        void InsertPendingOrder(Order order);

        /// <summary>
        /// Six overloads share this name, and the compiler picks one by the argument's static type,
        /// so a configuration typed as object or as a base type will not bind to any of them.
        /// </summary>
        void SaveConfiguration(LocationsConfiguration locationsConfiguration);

        void SaveConfiguration(TrucksConfiguration trucksConfiguration);

        void SaveConfiguration(CylinderConfiguration cylinderConfiguration);

        void SaveConfiguration(ProspectsConfiguration prospectsConfiguration);

        void SaveConfiguration(OrderConfiguration orderConfiguration);

        void SaveConfiguration(ApplicationConfiguration applicationConfiguration);

        Order SelectPendingOrder();
    }
}
