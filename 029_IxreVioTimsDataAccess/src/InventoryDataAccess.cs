/*
 * Gives Inventory records SQLite access in the unencrypted database through the generic
 * data-access base, and supplies only how each model becomes an InventoryEntity.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
	public class InventoryDataAccess : DataAccessBase<Inventory, InventoryEntity>, IInventoryDataAccess
	{
		public InventoryDataAccess(ISqliteDatabaseUnencrypted database)
		{
			Database = database;
		}

		public override InventoryEntity GetNewEntity(Inventory model)
		{
			return new InventoryEntity(model);
		}
	}
}
