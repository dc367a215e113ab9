/*
 * Fills the app's IoC container. Initialize stores the container, resets it, registers it and the
 * messenger, and publishes both through static providers. It then runs four registration groups in
 * a fixed order: mobile, adapter, business logic and view model. Subclasses supply app-specific
 * registrations through abstract hooks that run inside those groups, and may replace the default
 * authenticator. Several registrations are lambdas, so their bodies run only when the container
 * invokes them, not while Initialize runs.
 */
using Acr.UserDialogs;
using IxreVio.MobileCore.Authentication;
using IxreVio.MobileCore.Interfaces.Authentication;
using IxreVio.MobileCore.ApiInvoker;
using IxreVio.MobileCore.ApiInvoker.Contracts;
using IxreVio.MobileCore.Interfaces.CrashTracker;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Interfaces.RefreshData;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.MobileCore.Registration.Contracts;
using IxreVio.MobileCore.MessengerService;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.Permission;
using IxreVio.MobileCore.Registration;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Plugin.Messaging;
using Plugin.Vibrate;
using Plugin.Vibrate.Abstractions;
using Refit;
using System;
using System.Net.Http;
using Xamarin.Forms;
using IxreVio.MobileCore.Interfaces.Permission;
using IxreVio.MobileCore.ServiceProxies;

namespace IxreVio.MobileCore.App
{
    public abstract class DependencyInitializer
    {
        protected IIocService IocService { get; private set; }

        protected void Initialize(IIocService iocService, IMessengerService messengerService)
        {
            // The container is stored before anything else because every private group and
            // subclass hook registers through this property.
            IocService = iocService;
            IocService.Reset();
            // Type inference from the lambda registers the container under IIocService, so
            // dependents can resolve the container itself.
            IocService.Register(() => IocService);
            IocServiceProvider.SetCurrent(IocService);
            IocService.Register(() => messengerService);
            MessengerServiceProvider.SetDefault(messengerService);

            // Subclass hooks are called from inside this sequence, so an override runs during
            // Initialize and must not depend on subclass state set after it returns.
            _RegisterMobileDependencies();
            _RegisterAdapterDependencies();
            _RegisterBusinessLogicDependencies();
            _RegisterViewModelDependencies();
        }

        private void _RegisterAdapterDependencies()
        {
            // The diagnostic-log hook runs before the authentication adapter and thread
            // coordinator are registered.
            RegisterDiagnosticLogResourceAccess();

            IocService.Register<IAuthenticationAdapter, AuthenticationAdapter>();
            IocService.Register<IThreadCoordinator, ThreadCoordinator.ThreadCoordinator>();
        }

        private void _RegisterBusinessLogicDependencies()
        {
            RegisterAuthenticator();
            IocService.Register<IApiInvoker, ApiInvoker.ApiInvoker>();
            IocService.Register<IDeviceRegistrar, DeviceRegistrar>();
        }

        private void _RegisterMobileDependencies()
        {
            RegisterApplicationDataAccess();
            RegisterGlobalSettings();
            RegisterLocalSettings();
            RegisterPageHelper();

            IocService.Register<ICrashTracker, CrashTracker>();
            IocService.Register<IRefreshDataServiceProxy, RefreshDataServiceProxy>();
            IocService.Register<IPaginatedRefreshDataServiceProxy, PaginatedRefreshDataServiceProxy>();
            IocService.Register<IPermissionCoordinator, PermissionCoordinator>();
            // When invoked, this lambda reads IsStagingRegistration and picks the endpoint. For
            // example, true selects RegistrationStagingApiEndpoint and false selects
            // RegistrationApiEndpoint. ILocalSettings and IGlobalSettings must be resolvable by
            // then, which the settings hooks above provide. Each invocation builds a new
            // HttpClient. new Uri throws if the chosen endpoint is null or not an absolute URI.
            IocService.Register<IDeviceRegistrationService>(() =>
                RestService.For<IDeviceRegistrationService>(new HttpClient
                {
                    BaseAddress = new Uri(IocService.GetInstance<ILocalSettings>().IsStagingRegistration
                    ? IocService.GetInstance<IGlobalSettings>().RegistrationStagingApiEndpoint
                    : IocService.GetInstance<IGlobalSettings>().RegistrationApiEndpoint)
                }, new RefitSettings(new NewtonsoftJsonContentSerializer())));

            // These plugin instances are read through their Current properties each time the
            // lambda runs.
            IocService.Register<IConnectivity>(() => CrossConnectivity.Current);
            IocService.Register<IMessaging>(() => CrossMessaging.Current);
            IocService.Register<IVibrate>(() => CrossVibrate.Current);
            // Platform implementations come from the Xamarin.Forms DependencyService. The dialog
            // manager registration takes its service type from the generic argument of Get.
            IocService.Register<IDeviceInfo>(() => DependencyService.Get<IDeviceInfo>());
            IocService.Register(() => DependencyService.Get<IDialogManager>());
            IocService.Register(() => UserDialogs.Instance);
        }

        private void _RegisterViewModelDependencies()
        {
            RegisterDestinationResolver();
        }

        /// <summary>
        /// By default this registers Authenticator. Subclasses override it to register a different
        /// IAuthenticator during the business-logic group.
        /// </summary>
        protected virtual void RegisterAuthenticator()
        { IocService.Register<IAuthenticator, Authenticator>(); }

        protected abstract void RegisterApplicationDataAccess();

        protected abstract void RegisterDestinationResolver();

        protected abstract void RegisterDiagnosticLogResourceAccess();

        protected abstract void RegisterGlobalSettings();

        protected abstract void RegisterLocalSettings();

        protected abstract void RegisterPageHelper();
    }
}
