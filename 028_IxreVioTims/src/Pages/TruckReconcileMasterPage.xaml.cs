/*
 * Builds a master-detail page whose detail is a truck load or unload page, chosen by the
 * constructor flag, with one view model bound to both the page and its master pane. The detail
 * page's view model is stored on that view model. A ShowMenuMessage toggles the master pane, and
 * both a username tap and any change in the pane's visibility call UsernameTapped.
 */
using System;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TruckReconcileMasterPage : BaseMasterDetailPage
    {
        private readonly TruckReconcileMasterPageViewModel mViewModel;

        public TruckReconcileMasterPage(bool isLoad)
        {
            InitializeComponent();
            mViewModel = new TruckReconcileMasterPageViewModel();
            // The detail view model is stored on mViewModel before either binding context is set.
            _SetDetailPage(isLoad);
            BindingContext = mViewModel;
            Master.BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;

        public override void RegisterMessages()
        {
            Messenger.Register<ShowMenuMessage>(this, message =>
            {
                // Each message flips the pane, so two messages in a row leave it as it was.
                IsPresented = !IsPresented;
            });
            base.RegisterMessages();
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();
            Messenger.Unregister<ShowMenuMessage>(this);
        }

        private void _OnUsernameTapped(object sender, EventArgs eventArgs)
        {
            // A tap passes false, while a visibility change passes true.
            mViewModel.UsernameTapped(false);
        }

        private void _SetDetailPage(bool isLoad)
        {
            if (isLoad)
            {
                TruckLoadPage page = new TruckLoadPage();
                Detail = page;
                mViewModel.TruckLoadPageViewModel = (TruckLoadPageViewModel)page.ViewModel;
            }
            else
            {
                TruckUnloadPage page = new TruckUnloadPage();
                Detail = page;
                // Both branches store the detail view model in the same TruckLoadPageViewModel
                // property.
                mViewModel.TruckLoadPageViewModel = (TruckUnloadPageViewModel)page.ViewModel;
            }
        }

        protected override void HandleIsPresentedChanged(object sender, EventArgs args)
        {
            mViewModel.UsernameTapped(true);
            base.HandleIsPresentedChanged(sender, args);
        }
    }
}
