/*
 * Wraps a Cylinder for SQLite storage, keyed directly by its Barcode string, with its CustomerCode
 * as the second value and no text conversion needed.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
	public class CylinderEntity : BaseEntityIndexed<Cylinder>
	{
		public CylinderEntity() : base() { }

		public CylinderEntity(Cylinder cylinder)
			: base(cylinder, cylinder.Barcode, cylinder.CustomerCode) { }

		public void UpdateModel(Cylinder cylinder)
		{
			base.ResetModel(cylinder, cylinder.Barcode, cylinder.CustomerCode);
		}
	}
}
