/*
 * Foreground service that keeps the app running while a track is recorded, by showing an ongoing
 * notification. Tapping the notification reopens MainActivity. The service only supports being
 * started: OnBind returns null, so it cannot be bound.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Elverex.AnyMap.Common;
using Log = Android.Util.Log;
using LocationProvider = Android.Locations.LocationProvider;

namespace Elverex.AnyMap.Droid
{
  [Service]
  public class RecordingService : Service
  {
    public override IBinder OnBind(Intent intent) => null;
    public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
    {
      base.OnStartCommand(intent, flags, startId);

      // Launch activity on notification click
      Intent activityIntent = new Intent(this, typeof(MainActivity));
      // ClearTop brings an existing MainActivity to the front and closes activities stacked above
      // it, instead of stacking a new copy.
      activityIntent.AddFlags(ActivityFlags.ClearTop);
      PendingIntent contentIntent = PendingIntent.GetActivity(
        this, 0, activityIntent, PendingIntentFlags.UpdateCurrent);

#pragma warning disable RECS0133 // The result of the conditional expression is always the same
      // From Android O on, a notification needs a channel, so the channel is created first and its
      // id is given to the builder. Older versions use the builder without a channel.
      if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
      {
        NotificationChannel channel = new NotificationChannel("elverex.AnyMap", L.T("GPX Track"), NotificationImportance.High);
        NotificationManager manager = (NotificationManager)GetSystemService(NotificationService);
        manager.CreateNotificationChannel(channel);
        Notification notification = new Android.Support.V4.App.NotificationCompat.Builder(this, "elverex.AnyMap")
          .SetContentTitle(L.T("GPX Track"))
          .SetContentText(L.T("Track recording in progress"))
          .SetSmallIcon(Resource.Drawable.walk2)
          .SetContentIntent(contentIntent)
          .SetOngoing(true)
          .Build();
        // Both branches use the same notification id, so the system treats either one as the same
        // foreground notification.
        StartForeground(12345, notification);
      }
      else
      {
#pragma warning disable RECS0085 // Obsolete constructor of 'Notification'
        Notification notification = new Notification.Builder(this)
        .SetContentTitle(L.T("GPX Track"))
        .SetContentText(L.T("Track recording in progress"))
        .SetSmallIcon(Resource.Drawable.walk2)
        .SetContentIntent(contentIntent)
        .SetOngoing(true)
        .Build();
        StartForeground(12345, notification);
      }
#pragma warning restore RECS0085
#pragma warning restore RECS0133

      // Sticky asks the system to restart the service if it is killed while started.
      return StartCommandResult.Sticky;
    }
  }
}
