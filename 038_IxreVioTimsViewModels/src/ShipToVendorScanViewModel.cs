/*
 * Reuses the fill-cylinder scan flow for shipping to a vendor and changes only the status text
 * shown on success.
 */
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.ViewModels
{
	public class ShipToVendorScanViewModel : FillCylinderScanViewModel
	{
		public ShipToVendorScanViewModel(Cylinder cylinder) : base(cylinder)
		{
		}

		public override string Status
		{
			get
			{
				string status = string.Empty;

				if (State == FillCylinderScanState.Success)
				{
					status = "Cylinder shipped to vendor";
				}
				else
				{
					status = base.Status;
				}

				return status;
			}
		}
	}
}
