/*
 * Launcher activity shown with the splash theme. It immediately starts MainActivity and, through
 * NoHistory, is not kept on the back stack.
 */
using Android.App;
using Android.OS;

namespace IxreVio.Tims.Droid
{
    [Activity(Label = "TIMS", MainLauncher = true, Theme = "@style/Theme.Splash", NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Start the MainActivity
            StartActivity(typeof(MainActivity));
        }
    }
}
