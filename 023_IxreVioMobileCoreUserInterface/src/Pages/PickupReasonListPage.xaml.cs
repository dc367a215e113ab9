using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    public partial class PickupReasonListPage : BaseContentPage
    {
        #region Constructor---------------------------------------------------------------------
        /// <summary>
        /// The constructor for the view
        /// </summary>
        /// <param name="data">The page model</param>
        public PickupReasonListPage(object data)
        {
            InitializeComponent();

            // The page only accepts a PickupReasonListPageModel; any other type throws
            // InvalidCastException here, while null passes the cast unchanged.
            mViewModel = new PickupReasonListPageViewModel((PickupReasonListPageModel)data);
            // Item rows reach CanSelectReason and ListItemTappedCommand through the list view's
            // inherited BindingContext, so this page view model must also serve as the context for
            // the list.
            BindingContext = mViewModel;
        }
        #endregion

        #region Fields--------------------------------------------------------------------------

        /// <summary>
        /// The view model
        /// </summary>
        private readonly PickupReasonListPageViewModel mViewModel;

        #endregion


        #region Properties----------------------------------------------------------------------

        /// <summary>
        /// Overrides the base class implementation of ViewModel.
        /// Used for accessing this pages ViewModel.
        /// </summary>
        /// <value>The view model.</value>
        public override IPageViewModel ViewModel
        {
            // Exposes the same instance used as BindingContext.
            get { return mViewModel; }
        }
        #endregion
    }
}
