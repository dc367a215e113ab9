/*
 * Shows a search page over a truck-load inventory list that arrives as an untyped argument. The
 * constructor casts that argument to a list of Inventory, loads it into a new view model and binds
 * the page to it. Each time the page appears, it focuses the search bar.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class TruckLoadInventorySearchPage : BaseContentPage
    {
        private readonly TruckLoadInventorySearchPageViewModel mViewModel;
        
        public override IPageViewModel ViewModel => mViewModel;

        public TruckLoadInventorySearchPage(object data)
        {
            InitializeComponent();
            mViewModel = new TruckLoadInventorySearchPageViewModel();
            // A null argument passes the cast as null, but any other type throws
            // InvalidCastException.
            mViewModel.Initialize((System.Collections.Generic.List<Models.Inventory>)data);
            BindingContext = mViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only direct children are checked. If several are NavBarSearchBar, the last one keeps
            // focus.
            foreach (var subview in TruckLoadInventorySearchBar.Children)
            {
                if (subview is NavBarSearchBar searchBar)
                {
                    searchBar.Focus();
                }
            }
        }
    }
}
