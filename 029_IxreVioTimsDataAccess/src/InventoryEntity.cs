/*
 * Wraps an Inventory item for SQLite storage, keyed by InventoryItemId as text, with its supplier
 * and part combined by DataFormatter.FormatSupplierPart as the second value.
 */
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
	public class InventoryEntity : BaseEntityIndexed<Inventory>
	{
		public InventoryEntity() : base() { }

		public InventoryEntity(Inventory item)
			: base(item, item.InventoryItemId.ToString(), DataFormatter.FormatSupplierPart(item.Supplier, item.Part)) { }

		public void UpdateModel(Inventory item)
		{
			base.ResetModel(item, item.InventoryItemId.ToString(), DataFormatter.FormatSupplierPart(item.Supplier, item.Part));
		}
	}
}
