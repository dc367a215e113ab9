/*
 * Carries the filter text given to the vendor list page when it is initialized.
 */
namespace IxreVio.Tims.ViewModels
{
	public class VendorListPageModel
	{
		#region Properties

		public string FilterText { get; set; }
		
		#endregion
	}
}
