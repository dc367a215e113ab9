/*
 * Shows a physical inventory hardgood's detail list with sort and filter drawers. The constructor
 * registers both drawers, hands their view models to the page view model, initializes it with the
 * passed item, gives it a callback to show or hide drawers by index, then binds.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
	public partial class PhysicalInventoryHardgoodDetailListPage : BaseContentPage
	{
        private readonly PhysicalInventoryHardgoodDetailListPageViewModel mViewModel;

		/// <summary>
		/// Passes null as the item to the main constructor.
		/// </summary>
		public PhysicalInventoryHardgoodDetailListPage () : this(null)
		{
		}

        public override IPageViewModel ViewModel => mViewModel;

        public PhysicalInventoryHardgoodDetailListPage(object data)
        {
            InitializeComponent();
            AddDrawer(PageSortDrawer);
            AddDrawer(PageFilterDrawer);

            mViewModel = new PhysicalInventoryHardgoodDetailListPageViewModel
                         {
                             SortDrawerViewModel = PageSortDrawer.ViewModel,
                             FilterDrawerViewModel = PageFilterDrawer.ViewModel
                         };
            // An argument of another type throws InvalidCastException here.
            mViewModel.Initialize((PhysicalInventoryHardgood)data);
            mViewModel.ShowHideDrawer = index =>
            {
                ShowHideDrawer(index);
            };
            PageSortDrawer.SetBindingContext();
            PageFilterDrawer.SetBindingContext();

            BindingContext = mViewModel;
        }
	}
}
