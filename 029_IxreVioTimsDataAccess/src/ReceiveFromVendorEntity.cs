/*
 * Stores a ReceiveFromVendor record as one keyed row, using its Id as text for the key both when
 * built and in UpdateModel.
 */
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
	public class ReceiveFromVendorEntity : BaseEntity<ReceiveFromVendor>
	{
		public ReceiveFromVendorEntity() : base() { }

		public ReceiveFromVendorEntity(ReceiveFromVendor receiveFromVendor)
			: base(receiveFromVendor, receiveFromVendor.Id.ToString()) { }

		public void UpdateModel(ReceiveFromVendor receiveFromVendor)
		{
			base.ResetModel(receiveFromVendor, receiveFromVendor.Id.ToString());
		}
	}
}
