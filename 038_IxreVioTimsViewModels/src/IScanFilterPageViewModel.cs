/*
 * Declares a page with two settable scan filters, all scans or error scans, and a method to
 * rebuild the filtered list.
 */
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface IScanFilterPageViewModel : IPageViewModel
	{
		bool ShowAllScans { get; set; }
		bool ShowErrorScans { get; set; }
		void BuildFilteredList();
	}
}
