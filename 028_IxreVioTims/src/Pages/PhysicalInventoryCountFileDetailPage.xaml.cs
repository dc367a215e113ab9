/*
 * Shows the detail page for one physical inventory count, creating a view model from the count id
 * of the passed item, binding to it, and exposing it through ViewModel.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class PhysicalInventoryCountFileDetailPage : BaseContentPage
	{
		readonly PhysicalInventoryCountFileDetailPageViewModel mViewModel;

		public PhysicalInventoryCountFileDetailPage(object data)
		{
			InitializeComponent();

			mViewModel = new PhysicalInventoryCountFileDetailPageViewModel();
			// Data must be a PhysicalInventoryHardgood; any other type throws on the cast.
			mViewModel.Initialize(((PhysicalInventoryHardgood)data).CountId);
			BindingContext = mViewModel;
		}

		public override IPageViewModel ViewModel
		{
			// Returns the same instance set as BindingContext.
			get { return mViewModel; }
		}
	}
}
