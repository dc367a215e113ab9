/*
 * Shows the inventory list for a location, building its view model from the navigation data and,
 * each time the page appears, focusing the search bar and reapplying the filter.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class InventoryListPage : BaseContentPage
    {
        private readonly InventoryListPageViewModel mViewModel;

        public InventoryListPage(object data)
        {
            InitializeComponent();
            mViewModel = new InventoryListPageViewModel();
            // The cast throws if the data is not a LocationModel, and a null passes through
            // unchecked.
            mViewModel.Initialize((LocationModel) data);
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Children that are not NavBarSearchBar are skipped by the as-cast.
            foreach (var child in InventorySearchBar.Children)
            {
                (child as NavBarSearchBar)?.Focus();
            }
            mViewModel.SetFilterText();
        }
    }
}
