/*
 * Builds the application's first page at startup and forwards sleep and resume events to a state
 * manager. The constructor applies styles, registers the state manager in the IoC container,
 * resumes it and asks it for the first destination. For the order confirmation page, the pending
 * order, its customer and, for warehouse transfers, the transfer location are loaded into the
 * current-instance holders. The destination is then resolved with its context and wrapped in a
 * navigation page. _Initialize must run before mStateManager is used, since only it assigns the
 * field.
 */
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Settings.Contracts;
using GalaSoft.MvvmLight.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.MobileCore.IocService.SimpleIoc;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims
{
    public partial class App 
    {
        /// <summary>
        /// These dependencies are used only through the protected properties in the Properties
        /// region.
        /// </summary>
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess =
            new LazyDependency<IApplicationDataAccess>();

        private readonly LazyDependency<IDestinationResolver> mDestinationResolver =
            new LazyDependency<IDestinationResolver>();

        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess =
            new LazyDependency<ILocationDataAccess>();

        /// <summary>
        /// Assigned by _Initialize; the lifecycle methods check it for null before use.
        /// </summary>
        private StateManager mStateManager;

        public App()
        {
            InitializeComponent();
            AppStyles.IsTimsMobile = true;
            AppStyles.RegisterStyles();
            _AssemblyPreservation();
            _Initialize();

            // Forcibly unlock all of the actions
            ActionLockCoordinator.UnlockAllActions();

            // Load up the state manager and figure out the first destination
            mStateManager.Resume();
            var destination = mStateManager.GetFirstDestination();
            // Stays null for any destination other than the two handled below, and that null is
            // passed to ResolveDestination.
            object context = null;
            if (destination == DestinationMappings.LoginPage)
            {
                // The login page receives StandardWorkflow as its reason.
                context = LoginReasonType.StandardWorkflow;
            }
            else if (destination == DestinationMappings.OrderConfirmationPage)
            {
                context = ApplicationDataAccess.SelectPendingOrder();
                // The same order object is both the page context and CurrentOrder.Instance; the
                // cast assumes SelectPendingOrder returns an Order.
                CurrentOrder.Instance = (Order) context;
                CurrentCustomer.Instance = CurrentOrder.Instance.Customer;
                if (CurrentOrder.Instance.IsWarehouseTransfer)
                {
                    // The location is looked up by the order's WarehouseCode.
                    CurrentTransferLocation.Instance = LocationDataAccess.Select(CurrentOrder.Instance.WarehouseCode);
                }
            }

            var retVal = DestinationResolver.ResolveDestination(destination, context);
            // Messages are registered on the resolved object before its page is created with
            // ToPage.
            retVal.RegisterMessages();
            MainPage = DestinationResolver.CreateNavigationPage(retVal.ToPage());
        }

        private void _AssemblyPreservation()
        {
            IxreVio.MobileCore.UserInterface.AssemblyInfo.Preserve();
            IxreVio.MobileCore.SvgImageService.AssemblyInfo.Preserve();
        }

        private void _Initialize()
        {
            // Registration happens only on the first call; later calls only refresh the device
            // identifier.
            if (mStateManager == null)
            {
                var default_ioc_service = MobileCoreSimpleIoc.Default;
                default_ioc_service.Register<DependencyInitializer>(true);
                default_ioc_service.Register<IStateManager, StateManager>();
                // Runs after the registrations and before the state manager is first resolved.
                _SetUniqueIdentifier();

                // The cast to the concrete StateManager holds because the registration above maps
                // IStateManager to StateManager.
                mStateManager = (StateManager) default_ioc_service.GetInstance<IStateManager>();
            }
            else
            {
                _SetUniqueIdentifier();
            }
        }

        private void _SetUniqueIdentifier()
        {
            var device_info = IocServiceProvider.Current.GetInstance<IxreVio.MobileCore.Interfaces.DeviceInformation.IDeviceInfo>();
            // Copies the identifier kept in local settings onto the device info. It resolves
            // settings through IocServiceProvider.Current rather than through the LocalSettings
            // property.
            device_info.UniqueIdentifier = IocServiceProvider.Current.GetInstance<ILocalSettings>()
                .ApplicationUniqueIdentifier;
        }

        #region Properties

        protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;
        protected IDestinationResolver DestinationResolver => mDestinationResolver.Value;

        protected ILocalSettings LocalSettings => mLocalSettings.Value;
        protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;

        #endregion

        #region App Lifecycle Methods

        protected override void OnResume()
        {
            base.OnResume();
            if (mStateManager != null)
            {
                mStateManager.Resume();
            }
        }

        protected override void OnSleep()
        {
            base.OnSleep();
            if (mStateManager != null)
            {
                mStateManager.Sleep();
            }
        }

        #endregion
    }
}
