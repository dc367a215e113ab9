/*
 * Builds the app's dependency container. The constructor passes the base initializer a new
 * container and messenger, then registers device services, adapters, business helpers, data
 * access, service proxies, managers and view models, in that order. Platform services are
 * registered as factories that read the Xamarin.Forms DependencyService when resolved, and most
 * other entries map an interface to a class. The protected overrides supply app-specific pieces
 * the base class asks for, such as settings, authentication, navigation and application data
 * access, and some of them let one object answer to both an app interface and a MobileCore
 * interface.
 */
using System.Diagnostics.CodeAnalysis;
using IxreVio.Tims.DataAccess;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.MobileService;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.ServiceProxies;
using IxreVio.Tims.ServiceProxies.Contracts;
using Xamarin.Forms;

namespace IxreVio.Tims
{
    /// <summary>
    /// Extends the shared MobileCore initializer with this app's registrations.
    /// </summary>
    public class DependencyInitializer : MobileCore.App.DependencyInitializer
    {
        #region Constructor and Initialization

        /// <summary>
        /// Initialize receives the container and messenger before anything else runs, and every
        /// registration after it goes through IocService.
        /// </summary>
        public DependencyInitializer()
            : base()
        {
            Initialize(
                new MobileCore.IocService.SimpleIoc.MobileCoreSimpleIoc(),
                new MobileCore.MessengerService.Messenger.MobileCoreMessenger()
            );

            // Device services come first, so the later groups are added on top of the
            // platform-backed entries.
            _InitializeMobileDependencies();

            _InitializeAdapterDependencies();

            _InitializeBusinessLogicDependencies();

            _InitializeDataAccess();

            _InitializeServiceProxies();

            _InitializeManagers();

            _InitializeViewModelDependencies();
        }

        /// <summary>
        /// Adapters map MobileCore location and connectivity contracts, and the mobile service
        /// factory, to concrete classes.
        /// </summary>
        private void _InitializeAdapterDependencies()
        {
            IocService.Register<MobileCore.Interfaces.Location.ILocation, MobileCore.Location.Location>();
            IocService.Register<IMobileServiceFactory, MobileServiceFactory>();
            IocService.Register<MobileCore.Interfaces.Connectivity.IConnectivity,
                MobileCore.Connectivity.Connectivity>();
        }

        private void _InitializeBusinessLogicDependencies()
        {
            // DependencyService.Get without a fetch target uses the global instance, so every
            // resolve of email returns the same platform object.
            IocService.Register(() => DependencyService.Get<MobileCore.Interfaces.Email.IEmail>());
            IocService.Register<MobileCore.Interfaces.Timer.IDeviceTimer, MobileCore.Timer.DeviceTimer>();
        }

        /// <summary>
        /// Registers the general IDataAccess and one data access class per stored entity, such as
        /// branches, trucks, customers, cylinders, orders and territories.
        /// </summary>
        private void _InitializeDataAccess()
        {
            IocService.Register<IDataAccess, DataAccess.DataAccess>();
            IocService.Register<IBranchDataAccess, BranchDataAccess>();
            IocService.Register<ILocationDataAccess, LocationDataAccess>();
            IocService.Register<ITruckDataAccess, TruckDataAccess>();
            IocService.Register<IFavoriteDataAccess, FavoriteDataAccess>();
            IocService.Register<IReceiveFromVendorDataAccess, ReceiveFromVendorDataAccess>();
            IocService.Register<ICylinderFillDataAccess, CylinderFillDataAccess>();
            IocService.Register<IPhysicalInventoryHardgoodDataAccess, PhysicalInventoryHardgoodDataAccess>();
            IocService.Register<IPhysicalInventoryHardgoodDetailDataAccess, PhysicalInventoryHardgoodDetailDataAccess>();
            IocService.Register<ICustomerDataAccess, CustomerDataAccess>();
            IocService.Register<ICustomerArDocumentDataAccess, CustomerArDocumentDataAccess>();
            IocService.Register<ICustomerAutoPayDataAccess, CustomerAutoPayDataAccess>();
            IocService.Register<ICustomerContractsDataAccess, CustomerContractsDataAccess>();
            IocService.Register<ICylinderBalanceSummaryDataAccess, CylinderBalanceSummaryDataAccess>();
            IocService.Register<ICylinderDataAccess, CylinderDataAccess>();
            IocService.Register<IInventoryDataAccess, InventoryDataAccess>();
            IocService.Register<INoteTemplateDataAccess, NoteTemplateDataAccess>();
            IocService.Register<IOrderDataAccess, OrderDataAccess>();
            IocService.Register<IOrderHistoryDataAccess, OrderHistoryDataAccess>();
            IocService.Register<ISalespersonDataAccess, SalespersonDataAccess>();
            IocService.Register<ITaskTemplateDataAccess, TaskTemplateDataAccess>();
            IocService.Register<ITerritoryDataAccess, TerritoryDataAccess>();
        }

        /// <summary>
        /// Managers are registered as interface-to-class mappings, and the container supplies their
        /// constructor dependencies from the entries above.
        /// </summary>
        private void _InitializeManagers()
        {
            IocService.Register<IConfigurationManager, ConfigurationManager>();
            IocService.Register<IAccountsManager, AccountsManager>();
            IocService.Register<IInventoryManager, InventoryManager>();
            IocService.Register<IResourceAccessManager, ResourceAccessManager>();
            IocService.Register<ILocationManager, LocationManager>();
            IocService.Register<ICylinderManager, CylinderManager>();
            IocService.Register<IFavoritesManager, FavoritesManager>();
            IocService.Register<IReferenceDataManager, ReferenceDataManager>();
            IocService.Register<IPayablesManager, PayablesManager>();
            IocService.Register<IBackgroundManager, BackgroundManager>();
            IocService.Register<IDataSynchronizationManager, DataSynchronizationManager>();
            IocService.Register<IEisManager, EisManager>();
            IocService.Register<IOrdersManager, OrdersManager>();
            IocService.Register<ITrucksManager, TrucksManager>();
        }

        /// <summary>
        /// Platform-specific implementations are fetched lazily from DependencyService through
        /// lambdas. The phone dialer is the one entry in this method mapped directly to a
        /// MobileCore class.
        /// </summary>
        private void _InitializeMobileDependencies()
        {
            IocService.Register(() => DependencyService.Get<MobileCore.Interfaces.Application.IApplicationInfo>());
            IocService.Register(() => DependencyService.Get<Models.IAppInfo>());
            IocService.Register(() => DependencyService.Get<MobileCore.Interfaces.Sqlite.ISqliteDatabaseUnencrypted>());
            IocService.Register(() => DependencyService.Get<MobileCore.Interfaces.Sound.ISound>());
            IocService.Register(() =>
                DependencyService.Get<MobileCore.Interfaces.ForegroundService.IForegroundServiceManager>());
            IocService.Register<MobileCore.Interfaces.PhoneDialer.IPhoneDialer, MobileCore.PhoneDialer.PhoneDialer>();
            IocService.Register(() => DependencyService.Get<MobileCore.Interfaces.Geolocation.IGeolocation>());
            IocService.Register(() => DependencyService.Get<MobileCore.Interfaces.ZebraPrinting.IPrintManager>());
            // Each receipt is a label of its own, so a new one is fetched on every resolve.
            IocService.Register(() => DependencyService.Get<MobileCore.Interfaces.ZebraPrinting.IReceiptLabel>(DependencyFetchTarget.NewInstance));
        }

        /// <summary>
        /// Each service proxy contract maps to its implementation, covering configuration,
        /// accounts, inventory, trucks, cylinders, reference data, payables and orders.
        /// </summary>
        private void _InitializeServiceProxies()
        {
            IocService.Register<IConfigurationServiceProxy, ConfigurationServiceProxy>();
            IocService.Register<IAccountsServiceProxy, AccountsServiceProxy>();
            IocService.Register<IInventoryServiceProxy, InventoryServiceProxy>();
            IocService.Register<ITrucksServiceProxy, TrucksServiceProxy>();
            IocService.Register<ICylindersServiceProxy, CylindersServiceProxy>();
            IocService.Register<IReferenceDataServiceProxy, ReferenceDataServiceProxy>();
            IocService.Register<IPayablesServiceProxy, PayablesServiceProxy>();
            IocService.Register<IOrderServiceProxy, OrderServiceProxy>();
        }

        /// <summary>
        /// The first two view models are registered by their concrete type with no interface, so
        /// callers resolve them by class.
        /// </summary>
        private void _InitializeViewModelDependencies()
        {
            IocService.Register<ViewModels.ViewModelHelper>();
            IocService.Register<ViewModels.CustomerCriteriaInformationBarViewModel>();
            IocService.Register<ViewModels.IEiScreenViewModel, ViewModels.EiScreenViewModel>();
            // The credit card factory contract from MobileCore maps to its MobileCore
            // implementation.
            IocService.Register<MobileCore.ViewModels.Contracts.DataContracts.CreditCard.ICreditCardFactory, MobileCore.ViewModels.CreditCard.CreditCardFactory>();
        }

        #endregion Constructor and Initialization

        #region overrides of DependencyInitializer

        /// <summary>
        /// The MobileCore interface is not mapped to a class of its own. Its factory asks the
        /// container for the app's IApplicationDataAccess, so both interfaces follow that single
        /// registration and its lifetime.
        /// </summary>
        protected override void RegisterApplicationDataAccess()
        {
            IocService.Register<IApplicationDataAccess, ApplicationDataAccess>();
            IocService.Register<MobileCore.Interfaces.Sqlite.IApplicationDataAccess>(() => IocService.GetInstance<IApplicationDataAccess>());
        }

        /// <summary>
        /// Supplies the app's authenticator for the MobileCore authentication contract.
        /// </summary>
        protected override void RegisterAuthenticator()
        {
            IocService.Register<MobileCore.Interfaces.Authentication.IAuthenticator, Authentication.Authenticator>();
        }

        /// <summary>
        /// Maps the MobileCore destination resolver contract to this app's DestinationResolver.
        /// </summary>
        protected override void RegisterDestinationResolver()
        {
            IocService.Register<MobileCore.UserInterface.Contracts.IDestinationResolver, DestinationResolver>();
        }

        /// <summary>
        /// This override registers nothing, so diagnostic log resource access gets no app-specific
        /// entry here.
        /// </summary>
        protected override void RegisterDiagnosticLogResourceAccess()
        {
        }

        /// <summary>
        /// One GlobalSettings object is created when this method runs, and both lambdas capture it.
        /// The app interface and the MobileCore interface therefore resolve to the same instance,
        /// and a value set through one can be read through the other.
        /// </summary>
        protected override void RegisterGlobalSettings()
        {
            var globalSettings = new Settings.GlobalSettings();
            IocService.Register<Settings.Contracts.IGlobalSettings>(() => globalSettings);
            IocService.Register<MobileCore.Interfaces.Settings.IGlobalSettings>(() => globalSettings);
        }

        /// <summary>
        /// Works like the global settings: one LocalSettings object is shared by the app and
        /// MobileCore local settings interfaces.
        /// </summary>
        protected override void RegisterLocalSettings()
        {
            var localSettings = new Settings.LocalSettings();
            IocService.Register<Settings.Contracts.ILocalSettings>(() => localSettings);
            IocService.Register<MobileCore.Interfaces.Settings.ILocalSettings>(() => localSettings);
        }

        /// <summary>
        /// Uses MobileCore's PageHelper unchanged for the page helper contract.
        /// </summary>
        protected override void RegisterPageHelper()
        {
            IocService.Register<MobileCore.UserInterface.Contracts.IPageHelper, MobileCore.UserInterface.Pages.PageHelper>();
        }

        #endregion // overrides of DependencyInitializer
    }
}
