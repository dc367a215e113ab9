using Android.Content.PM;
using IxreVio.MobileCore.UserInterface.Contracts;
using Plugin.CurrentActivity;

namespace IxreVio.MobileCore.UserInterface.Droid.DependencyInjection
{
    /// <summary>
    /// Orientation manager
    /// </summary>
    /// <seealso cref="IOrientationManager" />
    public class OrientationManager : IOrientationManager
    {
        #region Public Methods
        /// <summary>
        /// Forces the landscape.
        /// </summary>
        public void ForceLandscape()
        {
            // Locks the activity current at call time; other activities and later ones keep their
            // own orientation setting.
            CrossCurrentActivity.Current.Activity.RequestedOrientation = ScreenOrientation.Landscape;
        }

        /// <summary>
        /// Forces the portrait.
        /// </summary>
        public void ForcePortrait()
        {
            // Setting this can make Android recreate the activity if the current orientation
            // differs.
            CrossCurrentActivity.Current.Activity.RequestedOrientation = ScreenOrientation.Portrait;
        }
        #endregion
    }
}
