/*
 * Stores a PhysicalInventoryHardgood as one keyed row, keyed directly by its CountId string;
 * detail rows carry the same CountId as their second value.
 */
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
	public class PhysicalInventoryHardgoodEntity : BaseEntity<PhysicalInventoryHardgood>
	{
		public PhysicalInventoryHardgoodEntity() : base() { }

		public PhysicalInventoryHardgoodEntity(PhysicalInventoryHardgood physicalInventoryHardgood)
			: base(physicalInventoryHardgood, physicalInventoryHardgood.CountId) { }

		public void UpdateModel(PhysicalInventoryHardgood physicalInventoryHardgood)
		{
			base.ResetModel(physicalInventoryHardgood, physicalInventoryHardgood.CountId);
		}
	}
}
