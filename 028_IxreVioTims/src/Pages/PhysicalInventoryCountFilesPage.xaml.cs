/*
 * Builds a physical inventory count files page with sort and filter drawers, handing the drawers'
 * own view models to one page view model that the page binds to and exposes through ViewModel.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Views;
using IxreVio.MobileCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PhysicalInventoryCountFilesPage : BaseDetailPage
	{ 
		private readonly PhysicalInventoryCountFilesPageViewModel mViewModel;
		
		public PhysicalInventoryCountFilesPage()
		{
			InitializeComponent();

		    AddDrawer(PageSortDrawer);
		    AddDrawer(PageFilterDrawer);

            // The drawer controls, and so their view models, exist only after InitializeComponent
            // has run.
            mViewModel = new PhysicalInventoryCountFilesPageViewModel
		    {
                SortDrawerViewModel = PageSortDrawer.ViewModel,
                FilterDrawerViewModel = PageFilterDrawer.ViewModel
            };

		    mViewModel.Initialize();
            // Lets the view model open or close a drawer by index through the page.
            mViewModel.ShowHideDrawer = index => ShowHideDrawer(index);
		    PageSortDrawer.SetBindingContext();
		    PageFilterDrawer.SetBindingContext();

		    BindingContext = mViewModel;
		}

	    public override IPageViewModel ViewModel => mViewModel;
	}
}
