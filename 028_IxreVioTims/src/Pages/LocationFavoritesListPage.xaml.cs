/*
 * Builds a favorites view model from the location passed at construction, then exposes that one
 * instance both as the XAML binding context and through the base page's ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class LocationFavoritesListPage : BaseContentPage
    {
        #region Private members

        private readonly LocationListPageFavoritesViewModel mViewModel;

        #endregion

        #region Initialization

        public LocationFavoritesListPage() : this(null)
        {
            // Intentionally blank
        }

        public LocationFavoritesListPage(object data)
        {
            InitializeComponent();

            mViewModel = new LocationListPageFavoritesViewModel();
            // Any non-null data that is not a Location makes this cast throw InvalidCastException.
            mViewModel.Initialize((Location)data);
            // This is assigned after Initialize, so the bindings first read the initialized view
            // model.
            BindingContext = mViewModel;
        }

        #endregion

        #region Public properties

        public override IPageViewModel ViewModel => mViewModel;

        #endregion
    }
}
