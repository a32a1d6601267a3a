/*
 * Tests the Android platform service through the fixture's PackageManager, ActivityThread and
 * activity. These record device features, started intents, played sounds, popup menus and
 * permission requests. The tests cover device features, store and URL navigation, the keyboard
 * click, the platform version, menus anchored at a MenuImage, and runtime permissions. Screen
 * shows a view on a pushed page and waits for its renderer, so a test can reach the native
 * control.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Elverex.AnyMap;
using Elverex.AnyMap.Common;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace AnyMap.Tests
{
    public class PlatformServiceTests : AppTest
    {
        private const string FineLocation = Android.Manifest.Permission.AccessFineLocation;

        public PlatformServiceTests(AppFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// The base interface; PermissionGranted needs the cast to IAppPlatformService.
        /// </summary>
        private IPlatformService Service => App.PlatformService;

        [Fact]
        public void PlatformServiceAnswersFromTheDevice()
        {
            PackageManager.SetSystemFeature(PackageManager.FeatureSensorCompass, false);
            // With the compass feature off, only the magnetometer reads false.
            Assert.Equal((true, true, false), (Service.HasGps, Service.HasAccelerometer, Service.HasMagnetometer));

            Service.NavigateToStoreListing();
            Service.NavigateToUrl("mailto:support@example.com");
            Assert.Equal(new[] { Intent.ActionView, Intent.ActionView }, ActivityThread.StartedActivities.Select(i => i.Action));
            Assert.StartsWith("market://details?id=", ActivityThread.StartedActivities[0].Data.ToString());
            Assert.Equal("mailto:support@example.com", ActivityThread.StartedActivities[1].Data.ToString());

            Service.PlayKeyboardClick();
            // The click is played on the activity's content view.
            Assert.Equal(new[] { SoundEffects.Click }, Fixture.Activity.FindViewById(Android.Resource.Id.Content).PlayedSoundEffects);

            Build.VERSION.SdkInt = BuildVersionCodes.P;
            // The version is the SDK number as text: P gives "28".
            Assert.Equal((Platform.Android, "28"), (Service.Platform, Service.PlatformVersion));
        }

        [Fact]
        public void PopupMenuAtAMenuImageRunsTheChosenItemsCommand()
        {
            var image = Screen.Show(new MenuImage());
            object chosen = null;
            var command = new Command(p => chosen = p);
            var items = new[] { new MenuItem { Text = "Open", Command = command, CommandParameter = 1 }, new MenuItem { Text = "Share", Command = command, CommandParameter = 2 } };

            // A Label is not a MenuImage, so no popup is shown.
            Service.ShowMenu(items, new Label());
            Assert.Null(PopupMenu.LastShown);

            Service.ShowMenu(items, image);
            var menu = PopupMenu.LastShown;
            // The popup is anchored at the image's native control from its renderer.
            Assert.Same(((ImageRenderer)FormsApplicationActivity.GetRenderer(image)).Control, menu.Anchor);
            Assert.Equal(new[] { "Open", "Share" }, menu.ItemTitles);
            menu.ClickItem("Share");
            // Choosing "Share" runs the shared command with that item's parameter, 2.
            Assert.Equal(2, chosen);
        }

        [Fact]
        public async Task GrantedPermissionIsNotAskedFor()
        {
            PackageManager.SetPermissionGranted(FineLocation, true);

            Assert.True(((IAppPlatformService)Service).PermissionGranted(Permissions.Gps));
            Assert.False(((IAppPlatformService)Service).PermissionGranted(Permissions.Storage));
            Assert.True(await Service.RequestPermissionAsync(Permissions.Gps));
            // A permission already granted returns true without asking.
            Assert.Empty(Fixture.Activity.PermissionRequests);
        }

        [Fact]
        public async Task AskedPermissionGivesTheUsersAnswer()
        {
            var gps = Service.RequestPermissionAsync(Permissions.Gps);
            // The request is not awaited yet: the test waits up to 5 seconds for the activity to
            // receive it, then answers. Awaiting first would never finish.
            Assert.Equal(new[] { FineLocation }, Fixture.Activity.WaitForPermissionRequest(TimeSpan.FromSeconds(5)).Permissions);
            Fixture.Activity.AnswerPermissionRequest(true);
            Assert.True(await gps);
            // Once granted, the permission also reads as granted.
            Assert.True(((IAppPlatformService)Service).PermissionGranted(Permissions.Gps));

            var storage = Service.RequestPermissionAsync(Permissions.Storage);
            // Storage asks for WriteExternalStorage.
            Assert.Equal(new[] { Android.Manifest.Permission.WriteExternalStorage }, Fixture.Activity.WaitForPermissionRequest(TimeSpan.FromSeconds(5)).Permissions);
            Fixture.Activity.AnswerPermissionRequest(false);
            Assert.False(await storage);
            Assert.False(((IAppPlatformService)Service).PermissionGranted(Permissions.Storage));
        }

        [Fact]
        public async Task WithoutGpsTheGpsPermissionIsRefused()
        {
            // Without a GPS feature the GPS permission is refused, even when granted, and nothing
            // is asked.
            PackageManager.SetSystemFeature(PackageManager.FeatureLocationGps, false);
            PackageManager.SetPermissionGranted(FineLocation, true);

            Assert.False(((IAppPlatformService)Service).PermissionGranted(Permissions.Gps));
            Assert.False(await Service.RequestPermissionAsync(Permissions.Gps));
            Assert.Empty(Fixture.Activity.PermissionRequests);
        }

        [Fact]
        public async Task BelowApi23PermissionsAreGrantedWithoutAsking()
        {
            // API 22 is below 23, where runtime permissions start, so everything counts as
            // granted.
            Build.VERSION.SdkInt = BuildVersionCodes.LollipopMr1;

            Assert.True(((IAppPlatformService)Service).PermissionGranted(Permissions.Storage));
            Assert.True(await Service.RequestPermissionAsync(Permissions.Gps));
            Assert.Empty(Fixture.Activity.PermissionRequests);
        }
    }

    /// <summary>
    /// Shows a view the way the app shows its pages: in a page pushed on the main navigation.
    /// </summary>
    internal static class Screen
    {
        /// <summary>
        /// Navigation runs on the main thread. The method then blocks until the view has a
        /// renderer, so the caller can use its native control.
        /// </summary>
        public static T Show<T>(T view) where T : Xamarin.Forms.View
        {
            Device.BeginInvokeOnMainThread(() => Elverex.AnyMap.App.Current.MainPage.Navigation.PushAsync(new ContentPage { Content = view }, false));
            AppFixture.WaitFor(() => FormsApplicationActivity.GetRenderer(view) != null);
            return view;
        }
    }
}
