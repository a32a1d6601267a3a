/*
 * Tests the app's location service against the fixture's LocationManager. That manager records
 * listener registrations and lets a test send fixes, provider switches and status changes. A
 * LocationTracker receives what the service forwards: location, speed and whether GPS and the
 * network are available. Continuous tracks are started and stopped through IAppPlatformService.
 * One-shot requests go through the base platform service and remove their listener after the first
 * fix.
 */
using System.Linq;
using Android.Content;
using Android.Locations;
using Elverex.AnyMap;
using Elverex.AnyMap.Common;
using Xunit;

namespace AnyMap.Tests
{
    public class LocationTests : AppTest
    {
        private readonly LocationManager _locationManager;
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own tracker.
        /// </summary>
        private readonly LocationTracker _tracker = new LocationTracker();

        public LocationTests(AppFixture fixture) : base(fixture)
        {
            _locationManager = (LocationManager)fixture.Activity.GetSystemService(Context.LocationService);
        }

        /// <summary>
        /// Starting and stopping tracks are only on IAppPlatformService, hence the cast.
        /// </summary>
        private IAppPlatformService Service => (IAppPlatformService)App.PlatformService;

        [Fact]
        public void TrackFeedsGpsFixesAndProviderChangesUntilStopped()
        {
            // A new track takes the place of the one running.
            Service.StartCurrentLocationTrack(_tracker, 5000, 10);
            // Only the second request's 1000 ms and 5 m remain registered.
            Service.StartCurrentLocationTrack(_tracker, 1000, 5);
            Assert.Equal((true, true), (_tracker.GpsAvailable, _tracker.NetworkAvailable));
            var registration = Assert.Single(_locationManager.Registrations);
            Assert.Equal((LocationManager.GpsProvider, 1000L, 5f), (registration.Provider, registration.MinTime, registration.MinDistance));

            _locationManager.SendLocation(LocationManager.GpsProvider, 51.5, -0.1, altitude: 20, speed: 1.5f);
            // Values not sent are null, as the bearing is here, and speed is passed on as a
            // separate value.
            Assert.Equal((-0.1, 51.5, 20.0, null, 1.5), (_tracker.Location.Coordinate.X, _tracker.Location.Coordinate.Y, _tracker.Location.Altitude, _tracker.Location.Bearing, _tracker.Speed));

            // Switching GPS off clears only the GPS flag.
            _locationManager.SetProviderEnabled(LocationManager.GpsProvider, false);
            Assert.Equal((false, true), (_tracker.GpsAvailable, _tracker.NetworkAvailable));
            _locationManager.SetProviderEnabled(LocationManager.GpsProvider, true);
            // A temporarily unavailable status also clears the flag, though the provider is
            // switched on.
            _locationManager.SendStatus(LocationManager.GpsProvider, Availability.TemporarilyUnavailable);
            Assert.False(_tracker.GpsAvailable);

            Service.StopCurrentLocationTrack(_tracker);
            // Stopping removes the registration, so the later fix is ignored and the old latitude
            // stays.
            Assert.Empty(_locationManager.Registrations);
            _locationManager.SendLocation(LocationManager.GpsProvider, 52, 1);
            Assert.Equal(51.5, _tracker.Location.Coordinate.Y);
        }

        [Fact]
        public void OneShotRequestStopsItsListenerAfterTheFirstFix()
        {
            int retrieved = 0;
            _tracker.LocationRetrieved += (s, e) => retrieved++;

            App.PlatformService.RequestCurrentLocation(_tracker, false);
            // SendLocation returns how many listeners got the fix, here the single one-shot
            // listener.
            Assert.Equal(1, _locationManager.SendLocation(LocationManager.GpsProvider, 48.2, 16.4, bearing: 90));
            Assert.Equal((16.4, 48.2, null, 90.0), (_tracker.Location.Coordinate.X, _tracker.Location.Coordinate.Y, _tracker.Location.Altitude, _tracker.Location.Bearing));

            // The listener is gone after the first fix, so a second send reaches nobody and the
            // event fired once.
            Assert.Empty(_locationManager.Registrations);
            Assert.Equal(0, _locationManager.SendLocation(LocationManager.GpsProvider, 1, 1));
            Assert.Equal(1, retrieved);
        }

        [Theory]
        [InlineData(true, false, LocationManager.GpsProvider)]
        [InlineData(false, false, LocationManager.NetworkProvider)]
        [InlineData(false, true, null)]
        public void GpsIsPreferredAndNetworkUsedOnlyWhenAllowed(bool gpsOn, bool gpsOnly, string provider)
        {
            _locationManager.SetProviderEnabled(LocationManager.GpsProvider, gpsOn);

            App.PlatformService.RequestCurrentLocation(_tracker, gpsOnly);

            Assert.Equal(provider, _locationManager.Registrations.SingleOrDefault()?.Provider);
            // Availability flags are set whether or not a listener was registered.
            Assert.Equal((gpsOn, true), (_tracker.GpsAvailable, _tracker.NetworkAvailable));
        }
    }
}
