/*
 * Persists the app's pending order and several configuration objects through the keyed storage
 * inherited from the core Sqlite ApplicationDataAccess, giving each its own
 * ApplicationDataAccessKeyType value. Each save or insert method hands its object to the base
 * Insert with a fixed key. SelectPendingOrder reads the Order key back with SelectNull. The order
 * configuration alone is split across three keys before it is stored.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.PickingTicket;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class ApplicationDataAccess : MobileCore.Models.Sqlite.ApplicationDataAccess, Contracts.IApplicationDataAccess
    {
        public ApplicationDataAccess(ISqliteDatabaseUnencrypted database)
            : base(database)
        {
        }

        public void InsertPendingOrder(Order order)
        {
            Insert(ApplicationDataAccessKeyType.Order, order);
        }

        public void SaveConfiguration(LocationsConfiguration locationsConfiguration)
        {
            Insert(ApplicationDataAccessKeyType.LocationsConfiguration, locationsConfiguration);
        }

        public void SaveConfiguration(TrucksConfiguration trucksConfiguration)
        {
            Insert(ApplicationDataAccessKeyType.TrucksConfiguration, trucksConfiguration);
        }

        public void SaveConfiguration(CylinderConfiguration cylinderConfiguration)
        {
            Insert(ApplicationDataAccessKeyType.CylinderConfiguration, cylinderConfiguration);
        }

        public void SaveConfiguration(ProspectsConfiguration prospectsConfiguration)
        {
            Insert(ApplicationDataAccessKeyType.ProspectsConfiguration, prospectsConfiguration);
        }

        public void SaveConfiguration(OrderConfiguration orderConfiguration)
        {
            // Printers and ship vias are stored under their own keys first, and a null list is
            // stored as an empty list, so both keys always get a value.
            Insert(ApplicationDataAccessKeyType.TimsPrinters, orderConfiguration.Printers ?? new List<Printer>());
            Insert(ApplicationDataAccessKeyType.ShipVias, orderConfiguration.ShipVias ?? new List<ShipVia>());

            // These lists are cleared only after they are stored, which keeps them out of the
            // OrderConfiguration record; this changes the caller's object, so its Printers and
            // ShipVias read as null afterwards.
            orderConfiguration.ShipVias = null;
            orderConfiguration.Printers = null;
            
            Insert(ApplicationDataAccessKeyType.OrderConfiguration, orderConfiguration);
        }

        public void SaveConfiguration(ApplicationConfiguration applicationConfiguration)
        {
            Insert(ApplicationDataAccessKeyType.ApplicationConfiguration, applicationConfiguration);
        }

        public Order SelectPendingOrder()
        {
            return SelectNull<Order>(ApplicationDataAccessKeyType.Order);
        }
    }
}
