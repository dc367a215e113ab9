/*
 * Builds a master-detail scanning screen whose detail page is chosen by the application mode in
 * local settings, with the side menu and the page sharing one view model. The constructor creates
 * that view model, picks the detail page and copies the page's scan filter view model into it,
 * then binds both the page and Master. The menu toggles through the view model's ShowMenu callback
 * or through a ShowMenuMessage handled while messages are registered.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class TagScanningMasterPage : BaseMasterDetailPage
    {
        private readonly TagScanningMasterPageViewModel mViewModel;
        /// <summary>
        /// Read through the LocalSettings property, first from _SetDetailPage during construction.
        /// </summary>
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        public TagScanningMasterPage(object data)
        {
            InitializeComponent();

            // The view model must exist before _SetDetailPage runs, because every handled mode
            // writes its ScanFilterPageViewModel into it.
            mViewModel = new TagScanningMasterPageViewModel { ShowMenu = _ShowMenu };

            _SetDetailPage(data);

            BindingContext = mViewModel;
            // Master gets the same view model so menu bindings see the state of the current detail
            // page.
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

            Messenger.Register<ShowMenuMessage>(this, _ =>
               {
                   // Bindings are refreshed only when the menu is about to open, so it shows
                   // current values; closing skips this.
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

            // Removes the handler so ShowMenuMessage no longer toggles this page.
            Messenger.Unregister<ShowMenuMessage>(this);
        }

        /// <summary>
        /// Set detail page based on current application mode
        /// </summary>
        /// <param name="data">Initialize data for details page</param>
        private void _SetDetailPage(object data)
        {
            BaseContentPage detailPage = null;
            // A mode not listed here leaves Detail and ScanFilterPageViewModel unset.
            switch (LocalSettings.ApplicationModeType)
            {
                case Models.ApplicationModeType.FillCylinders:
                    detailPage = new FillCylindersScanTagIdPage(data);
                    Detail = detailPage;
                    mViewModel.ScanFilterPageViewModel = ((FillCylindersScanTagIdPage)detailPage).ScanFilterPageViewModel;
                    break;
                case Models.ApplicationModeType.TransferCylinders:
                // These three modes share one scan page type.
                case Models.ApplicationModeType.TransitionCylinders:
                case Models.ApplicationModeType.RequalifyCylinders:
                    detailPage = new TransferTransitionRequalifyScanPage(data);
                    Detail = detailPage;
                    mViewModel.ScanFilterPageViewModel = ((TransferTransitionRequalifyScanPage)detailPage).ScanFilterPageViewModel;
                    break;
                case Models.ApplicationModeType.ReceivingFromVendor:
                    detailPage = new ReceiveFromVendorScanTagIdPage(data);
                    Detail = detailPage;
                    mViewModel.ScanFilterPageViewModel = ((ReceiveFromVendorScanTagIdPage)detailPage).ScanFilterPageViewModel;
                    break;
                case Models.ApplicationModeType.ShipToVendor:
                    detailPage = new ShipToVendorScanTagIdPage(data);
                    Detail = detailPage;
                    mViewModel.ScanFilterPageViewModel = ((ShipToVendorScanTagIdPage)detailPage).ScanFilterPageViewModel;
                    break;
            }
        }

        /// <summary>
        /// Toggle side menu display
        /// </summary>
        private void _ShowMenu()
        {
            IsPresented = !IsPresented;
            // Unlike the message path, this path does not refresh bindings before opening.
            mViewModel.UnlockActions();
        }

        protected ILocalSettings LocalSettings => mLocalSettings.Value;
    }
}
