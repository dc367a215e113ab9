/*
 * Wraps a Territory for SQLite storage keyed directly by its TerritoryNumber string, set the same
 * way on construction and in UpdateModel.
 */
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class TerritoryEntity : BaseEntity<Territory>
    {
        public TerritoryEntity() : base() { }

        public TerritoryEntity(Territory territory)
            : base(territory, territory.TerritoryNumber) { }

        public void UpdateModel(Territory territory)
        {
            base.ResetModel(territory, territory.TerritoryNumber);
        }
    }
}
