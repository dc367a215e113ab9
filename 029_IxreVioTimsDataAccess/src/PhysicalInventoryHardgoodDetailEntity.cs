/*
 * Wraps one PhysicalInventoryHardgoodDetail for SQLite storage, keyed by PhysicalInventoryDetailId
 * as text, with its CountId as the second value.
 */
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
	public class PhysicalInventoryHardgoodDetailEntity : BaseEntityIndexed<PhysicalInventoryHardgoodDetail>
	{
		public PhysicalInventoryHardgoodDetailEntity() : base() { }

		public PhysicalInventoryHardgoodDetailEntity(PhysicalInventoryHardgoodDetail physicalInventoryHardgoodDetail)
			: base(physicalInventoryHardgoodDetail, physicalInventoryHardgoodDetail.PhysicalInventoryDetailId.ToString(), physicalInventoryHardgoodDetail.CountId) { }

		/// <summary>
		/// The CountId passed here matches the key that PhysicalInventoryHardgoodEntity uses for
		/// the count itself.
		/// </summary>
		public void UpdateModel(PhysicalInventoryHardgoodDetail physicalInventoryHardgoodDetail)
		{
			base.ResetModel(physicalInventoryHardgoodDetail, physicalInventoryHardgoodDetail.PhysicalInventoryDetailId.ToString(), physicalInventoryHardgoodDetail.CountId);
		}
	}
}
