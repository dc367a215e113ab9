/*
 * Builds and initializes its own view model, hides the tab strip when that view model reports
 * quote-only or transfer-only mode, then binds the page to it and returns the same instance
 * through the base page's ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenOrdersPage : BaseContentPage
    {
        #region Private Fields

        private readonly OpenOrdersPageViewModel mViewModel;

        #endregion

        #region Constructors

        public OpenOrdersPage()
        {
            InitializeComponent();
            mViewModel = new OpenOrdersPageViewModel();
            // Initialize runs before the mode flags are read and before binding.
            mViewModel.Initialize();
            if (mViewModel.QuoteModeOnly || mViewModel.TransferModeOnly)
            {
                TabsView.IsVisible = false;
            }
            BindingContext = mViewModel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the same instance assigned to BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }
        }

        #endregion
    }
}
