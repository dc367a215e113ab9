/*
 * Sets up an inventory override screen. The constructor builds a view model from the navigation
 * data and binds the page to it. Each time the page appears, it focuses the search bar found among
 * the search container's children.
 */
using System.Linq;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryOverridePage : BaseContentPage
    {
        private readonly InventoryOverridePageViewModel mViewModel;
        private NavBarSearchBar mNavBarSearchBar;
        
        public InventoryOverridePage(object data)
        {
            InitializeComponent();
            mViewModel = new InventoryOverridePageViewModel();
            // A data object of any other type throws InvalidCastException here, though null passes
            // the cast.
            mViewModel.Initialize((InventoryOverridePageModel) data);
            BindingContext = mViewModel;
        }

        /// <summary>
        ///  Make sure our search bar is focused
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // With several matching children, each gets focus in turn and the field keeps the last
            // one.
            foreach (var view in InventoryOverrideSearchBar.Children.Where(view => view is NavBarSearchBar))
            {
                mNavBarSearchBar = (NavBarSearchBar) view;
                mNavBarSearchBar.Focus();
            }
        }

        /// <summary>
        /// Returns the same instance set as BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
    }
}
