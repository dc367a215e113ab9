/*
 * An unbound Android service that, on each start command, builds an ongoing notification and moves
 * itself to the foreground using the id set by the manager.
 */
using Android.App;
using Android.Content;
using Android.OS;

using AndroidX.Core.App;

namespace IxreVio.MobileCore.ForegroundService.Droid
{
    [Service]
    public class ForegroundService : Service
    {
        public static int UniqueAppId { get; set; }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Notification channels exist only on Android 8.0 and later, so older versions get an
            // empty channel id.
            var channelId = Build.VERSION.SdkInt >= BuildVersionCodes.O
                ? CreateNotificationChannel("foreground_service", "Foreground Service")
                : string.Empty;

            var notification = new NotificationCompat.Builder(this, channelId)
                .SetContentTitle("Registered As Foreground Service")
                .SetContentText("Prioritized to stay alive while in background.")
                .SetSmallIcon(Resource.Drawable.ForegroundServiceNotification)
                .SetOngoing(true)
                .Build();

            // StartForeground does not accept an id of zero, so an unset id falls back to the
            // start id, for example 1 on the first start.
            if (UniqueAppId == 0)
                UniqueAppId = startId;

            StartForeground(UniqueAppId, notification);

            // Sticky asks the system to recreate the service after it is killed.
            return StartCommandResult.Sticky;
        }

        string CreateNotificationChannel(string channelId, string channelName)
        {
            var channel = new NotificationChannel(channelId, channelName, NotificationImportance.Default)
            {
                LockscreenVisibility = NotificationVisibility.Private
            };

            var service = (NotificationManager)GetSystemService(NotificationService);

            service.CreateNotificationChannel(channel);

            return channelId;
        }
    }
}
