/*
 * Starts the ForegroundService once from the current activity, setting the service's static app id
 * before starting it, and stops it with the stored context and intent.
 */
using Android.Content;
using Android.OS;

using Plugin.CurrentActivity;

namespace IxreVio.MobileCore.ForegroundService.Droid
{
    public class AndroidForegroundServiceManager : BaseForegroundServiceManager
    {

        #region Private Members

        Context mContext;
        Intent mIntent;

        #endregion

        #region Public Methods

        public override void Start(int uniqueAppId)
        {
            // A non-null context marks the service as already started, so repeated Start calls do
            // nothing until Stop clears it.
            if (mContext == null)
            {
                mContext = CrossCurrentActivity.Current.Activity;

                ForegroundService.UniqueAppId = uniqueAppId;

                mIntent = new Intent(mContext, typeof(ForegroundService));

                // Android 8.0 and later require StartForegroundService for a service that will
                // call StartForeground.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    mContext.StartForegroundService(mIntent);
                }
                else
                {
                    mContext.StartService(mIntent);
                }
            }
        }

        public override void Stop()
        {
            mContext?.StopService(mIntent);
            mContext = null;
            mIntent = null;
        }

        #endregion
    }
}
