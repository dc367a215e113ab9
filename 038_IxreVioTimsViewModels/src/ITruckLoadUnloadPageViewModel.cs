/*
 * Declares a page with one settable ShowAllItems flag.
 */
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface ITruckLoadUnloadPageViewModel : IPageViewModel
	{
		bool ShowAllItems { get; set; }		
	}
}
