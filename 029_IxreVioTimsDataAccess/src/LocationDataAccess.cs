/*
 * Provides SQLite access to Location records in the unencrypted database, wrapping each model as a
 * LocationEntity keyed by its location code.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using System.Linq;

namespace IxreVio.Tims.DataAccess
{
    public class LocationDataAccess : DataAccessBase<Location, LocationEntity>, ILocationDataAccess
    {
        public LocationDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        public override LocationEntity GetNewEntity(Location model)
        {
            return new LocationEntity(model);
        }

        /// <summary>
        /// Gets the default location.
        /// </summary>
        Location ILocationDataAccess.SelectDefaultLocation()
        {
            // Loads every location and returns the first one flagged IsDefault, or null when none
            // is; it can be reached only through the ILocationDataAccess interface.
            return SelectAll().FirstOrDefault(loc => loc.IsDefault);
        }
    }
}
