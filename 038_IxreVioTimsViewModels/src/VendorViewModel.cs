/*
 * Wraps a Vendor for list display, keeping an upper-cased name and the vendor number as the fields
 * Filter matches against.
 */
using System;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
	public class VendorViewModel : BaseViewModel
	{
		#region Fields

		string[] mFilterFields;
		#endregion

		#region Constructors

		public VendorViewModel(Vendor vendor)
		{
			Vendor = vendor;
			// Upper-cased with the current culture; VendorName must be non-null here.
			VendorNameUpper = Vendor.VendorName.ToUpper();
			VendorNumber = Vendor.VendorNumber;

			// Captured at construction, so later changes to VendorNameUpper or VendorNumber do not
			// affect filtering.
			mFilterFields = new[] {VendorNameUpper, VendorNumber};
		}
		#endregion

		#region Properties
		public Vendor Vendor { get; }
		public string VendorNameUpper { get; set; }
		public string VendorNumber { get; set; }
		#endregion

		#region Methods

		public bool Filter(string filterText)
		{
			// Case-insensitive substring match on either field; an empty filter matches every row.
			return mFilterFields.Any(field => field.Contains(filterText, StringComparison.CurrentCultureIgnoreCase));
		}

		#endregion
	}
}
