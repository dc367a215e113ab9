using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class TruckLoadUnloadScanMasterPage : BaseMasterDetailPage
    {
        private readonly TruckLoadUnloadScanMasterPageViewModel mViewModel;

        public TruckLoadUnloadScanMasterPage(object data)
        {
            InitializeComponent();

            mViewModel = new TruckLoadUnloadScanMasterPageViewModel();

            // The detail page is created before the binding context is set, so the menu's filter
            // flags read the scan page's view model from the start.
            _SetDetailPage(data);

            BindingContext = mViewModel;
            Master.BindingContext = mViewModel;
        }

        /// <summary>
        /// Public view model for view binding
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;

        /// <summary>
        /// Registration of local messages
        /// </summary>
        public override void RegisterMessages()
        {
            base.RegisterMessages();

            // Each ShowMenuMessage toggles the menu; the filter flags are refreshed before it opens.
            Messenger.Register<ShowMenuMessage>(this, _ =>
               {
                   if (!IsPresented)
                   {
                       mViewModel.RaisePropertyChanged();
                   }
                   IsPresented = !IsPresented;
               });
        }

        /// <summary>
        /// Unregistration of local messages
        /// </summary>
        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            Messenger.Unregister<ShowMenuMessage>(this);
        }

        /// <summary>
        /// Set the scan page as the detail page, with the load or unload items passed on
        /// </summary>
        /// <param name="data">Initialize data for details page</param>
        private void _SetDetailPage(object data)
        {
            var detailPage = new TruckLoadUnloadScanPage(data);
            Detail = detailPage;
            mViewModel.ScanPageViewModel = detailPage.ScanPageViewModel;
        }
    }
}
