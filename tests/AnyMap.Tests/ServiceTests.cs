/*
 * Checks the Android side of the platform service. Starting recording runs RecordingService in the
 * foreground with an ongoing notification, and stopping it removes the service. The notification
 * channel is created only from API 26 on. A TestService's binder is also held through a
 * TestServiceConnection. Service casts App.PlatformService to IAppPlatformService, and
 * Notifications reads the channels registered with the activity's NotificationManager.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Elverex.AnyMap.Common;
using Elverex.AnyMap.Droid;
using Xunit;

namespace AnyMap.Tests
{
    public class ServiceTests : AppTest
    {
        public ServiceTests(AppFixture fixture) : base(fixture)
        {
        }

        private IAppPlatformService Service => (IAppPlatformService)App.PlatformService;

        private NotificationManager Notifications => (NotificationManager)Fixture.Activity.GetSystemService(Context.NotificationService);

        [Fact]
        public void RecordingShowsTheOngoingNotificationUntilStopped()
        {
            Service.StartRecordingService();

            var recording = ActivityThread.GetRunningService<RecordingService>();
            Assert.True(recording.IsForeground);
            var notification = recording.ForegroundNotification;
            // The tuple compares channel id, title, text, ongoing flag and small icon in one
            // assertion.
            Assert.Equal(("elverex.AnyMap", "GPX Track", "Track recording in progress", true, Resource.Drawable.walk2),
                (notification.ChannelId, notification.ContentTitle, notification.ContentText, notification.Ongoing, notification.SmallIcon));
            // Exactly one channel exists, with the same id the notification uses and high
            // importance.
            Assert.Equal(("elverex.AnyMap", NotificationImportance.High), Notifications.NotificationChannels.Select(c => (c.Id, c.Importance)).Single());
            // Tapping the notification reopens MainActivity with ClearTop.
            Assert.Equal((typeof(MainActivity), ActivityFlags.ClearTop), (notification.ContentIntent.Intent.ComponentType, notification.ContentIntent.Intent.Flags));

            Service.StopRecordingService();
            Assert.Null(ActivityThread.GetRunningService<RecordingService>());
        }

        [Fact]
        public void BeforeApi26TheNotificationHasNoChannel()
        {
            // NMr1 is API 25, so the service takes the path without channels: no channel id and
            // none registered, while the title and foreground state stay the same.
            Build.VERSION.SdkInt = BuildVersionCodes.NMr1;

            Service.StartRecordingService();

            var recording = ActivityThread.GetRunningService<RecordingService>();
            Assert.Equal((null, "GPX Track", true), (recording.ForegroundNotification.ChannelId, recording.ForegroundNotification.ContentTitle, recording.IsForeground));
            Assert.Empty(Notifications.NotificationChannels);
        }

        [Fact]
        public void PlatformServiceHoldsTheKeepAliveServicesBinder()
        {
            // Nothing in this test starts or binds the service; the running TestService and its
            // single connection are already in place.
            var service = ActivityThread.GetRunningService<TestService>();

            // The connection holds the very binder the service hands out, and that binder points
            // back to the service.
            var connection = Assert.IsType<TestServiceConnection>(Assert.Single(ActivityThread.BoundConnections));
            Assert.Same(service.Binder, connection.Binder);
            Assert.Same(service, connection.Binder.Service);
        }
    }
}
