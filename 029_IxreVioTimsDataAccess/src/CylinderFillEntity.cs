/*
 * Stores a CylinderFill as a single keyed row, using its Id as text for the key both on
 * construction and in UpdateModel.
 */
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
	public class CylinderFillEntity : BaseEntity<CylinderFill>
	{
		public CylinderFillEntity() : base() { }

		public CylinderFillEntity(CylinderFill cylinderFill)
			: base(cylinderFill, cylinderFill.Id.ToString()) { }

		public void UpdateModel(CylinderFill cylinderFill)
		{
			base.ResetModel(cylinderFill, cylinderFill.Id.ToString());
		}
	}
}
