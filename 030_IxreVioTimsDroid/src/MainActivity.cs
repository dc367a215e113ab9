/*
 * Starts the app on Android. It sets up the current-activity plugin and Forms, maps each platform
 * service interface to its Android class in DependencyService, and then loads App.
 */
using Android.App;
using Android.OS;
using IxreVio.MobileCore.Email.Droid;
using IxreVio.MobileCore.ForegroundService.Droid;
using IxreVio.MobileCore.Interfaces.Application;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Interfaces.Email;
using IxreVio.MobileCore.Interfaces.ForegroundService;
using IxreVio.MobileCore.Interfaces.Geolocation;
using IxreVio.MobileCore.Interfaces.Sound;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Interfaces.ZebraPrinting;
using IxreVio.MobileCore.Location;
using IxreVio.MobileCore.Location.Droid;
using IxreVio.MobileCore.Sound.Droid;
using IxreVio.MobileCore.Sqlite.Droid;
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.MobileCore.UserInterface.Droid.DependencyInjection;
using IxreVio.Tims.Droid.DependencyInjection;
using IxreVio.Tims.Models;
using Plugin.CurrentActivity;
using Printer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace IxreVio.Tims.Droid
{
    /// <summary>
    /// The Forms host that SplashActivity starts. The platform services are registered before the
    /// app loads, because the app's container asks DependencyService for them when it first
    /// resolves them; ISignatureService registers itself with [assembly: Dependency].
    /// </summary>
    [Activity(Label = "TIMS", Theme = "@style/Theme.AppCompat.Light.NoActionBar")]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The current-activity plugin gets this activity and its saved state first, so plugins
            // can reach the running activity.
            CrossCurrentActivity.Current.Init(this, bundle);
            // Forms must be initialized before any of the DependencyService or Forms calls below.
            Forms.Init(this, bundle);

            // Android implementations from the shared core libraries are registered first, and
            // this app's own implementations follow from IDeviceInfo on.
            DependencyService.Register<ISqliteDatabaseUnencrypted, AndroidSqliteDatabase>();
            DependencyService.Register<ISound, AndroidSound>();
            DependencyService.Register<IForegroundServiceManager, AndroidForegroundServiceManager>();
            DependencyService.Register<IEmail, Email>();
            DependencyService.Register<ILocator, Locator>();
            DependencyService.Register<IDialogManager, DialogManager>();
            DependencyService.Register<IOrientationManager, OrientationManager>();
            // AndroidDeviceInfo implements all three device and application interfaces, so it is
            // registered under each of them separately.
            DependencyService.Register<IDeviceInfo, AndroidDeviceInfo>();
            DependencyService.Register<IApplicationInfo, AndroidDeviceInfo>();
            DependencyService.Register<IAppInfo, AndroidDeviceInfo>();
            DependencyService.Register<IPowerManagementService, AndroidPowerManagementService>();
            DependencyService.Register<IGeolocation, AndroidGeolocation>();
            // The print manager and the receipt label come from the Printer library.
            DependencyService.Register<IPrintManager, PrintManager>();
            DependencyService.Register<IReceiptLabel, ReceiptLabel>();

            LoadApplication(new App());
        }
    }
}
