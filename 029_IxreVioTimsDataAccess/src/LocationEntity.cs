/*
 * Wraps a Location for SQLite storage keyed directly by its LocationCode string, which the
 * constructor and UpdateModel both use unchanged.
 */
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class LocationEntity : BaseEntity<Location>
    {
        public LocationEntity() : base() { }

        public LocationEntity(Location location)
            : base(location, location.LocationCode) { }

        public void UpdateModel(Location location)
        {
            base.ResetModel(location, location.LocationCode);
        }
    }
}
