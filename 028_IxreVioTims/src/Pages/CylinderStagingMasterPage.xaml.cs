/*
 * Builds a master-detail page whose detail is a cylinder staging page created from the given data,
 * and gives the master one view model that holds that page's staging view model. Both the page and
 * its master bind to this view model, and a menu message toggles the master pane while registered.
 */
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class CylinderStagingMasterPage : BaseMasterDetailPage
    {
        #region Private Variables

        private readonly CylinderStagingMasterPageViewModel mViewModel;

        #endregion

        #region Constructor

        public CylinderStagingMasterPage() : this(null)
        {
        }

        public CylinderStagingMasterPage(object data)
        {
            InitializeComponent();

            var page = new CylinderStagingPage(data);

            Detail = page;

            // The master's view model wraps the detail page's own view model, so menu bindings can
            // reach the staging state.
            mViewModel = new CylinderStagingMasterPageViewModel
            {
                CylinderStagingPageViewModel = page.StagingPageViewModel
            };

            BindingContext = mViewModel;
            Master.BindingContext = mViewModel;
        }

        #endregion

        #region Base Class Implementation

        public override IPageViewModel ViewModel
        {
            get { return mViewModel; }
        }

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            Messenger.Register<ShowMenuMessage>(this, message =>
            {
                // The view model raises a property change only before the pane opens, so the menu
                // can refresh; closing skips this.
                if (!IsPresented)
                {
                    mViewModel.RaisePropertyChanged();
                }

                IsPresented = !IsPresented;
            });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();
            // Removes the menu handler added in RegisterMessages, so this page stops toggling its
            // pane.
            Messenger.Unregister<ShowMenuMessage>(this);
        }

        #endregion
    }
}
