/*
 * Builds a page that creates its own view model, seeds it with the navigation data as a pair of
 * locations, then binds to it.
 */
using System;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{   
    public partial class LocationListPage : BaseContentPage
    {
        private readonly LocationListPageViewModel mViewModel;

        public LocationListPage(object data)
        {
            InitializeComponent();

            mViewModel = new LocationListPageViewModel();

            // The cast throws InvalidCastException unless data is a Tuple<Location, Location> or
            // null.
            mViewModel.Initialize((Tuple<Location, Location>)data);

            BindingContext = mViewModel;
        }

        /// <summary>
        /// Returns the same instance used as BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
    }
}
