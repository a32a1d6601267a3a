/*
 * Checks the magnetometer service. It registers the accelerometer and magnetic field sensors and
 * turns their readings into a smoothed bearing on a bound Magnetometer. That bearing wraps across
 * 180 degrees and turns with the screen rotation. Each test binds a fresh Magnetometer, starts
 * tracking, feeds readings through the SensorManager and reads Bearing to two decimal places.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Hardware;
using Android.Views;
using Elverex.AnyMap.Common;
using Xamarin.Forms;
using Xunit;

namespace AnyMap.Tests
{
    public class CompassTests : AppTest
    {
        private readonly SensorManager _sensors;
        private readonly IMagnetometerService _service;
        private readonly Magnetometer _magnetometer = new Magnetometer();

        public CompassTests(AppFixture fixture) : base(fixture)
        {
            _sensors = (SensorManager)fixture.Activity.GetSystemService(Context.SensorService);
            _service = DependencyService.Get<IMagnetometerService>();
            _service.Bind(_magnetometer);
        }

        /// <summary>
        /// The device lies flat with its top turned to the heading (degrees east of magnetic north).
        /// </summary>
        private void Face(double heading)
        {
            double radians = heading * Math.PI / 180;
            // For a flat device a heading h gives a horizontal field of (-20 sin h, 20 cos h) with
            // a fixed downward part of -40, so heading 0 points the field along the device's y
            // axis.
            _sensors.SendReading(SensorType.MagneticField, (float)(-20 * Math.Sin(radians)), (float)(20 * Math.Cos(radians)), -40f);
        }

        /// <summary>
        /// Holds the heading until the smoothed bearing has caught up with it.
        /// </summary>
        private void Settle(double heading)
        {
            // Gravity along z marks the device as lying flat; the 80 field readings then let the
            // smoothed bearing converge on the heading.
            _sensors.SendReading(SensorType.Accelerometer, 0f, 0f, SensorManager.GravityEarth);
            for (int i = 0; i < 80; i++)
                Face(heading);
        }

        [Fact]
        public void ReadingsGiveASmoothedBearing()
        {
            _service.StartOrientationTrack(false);
            // Starting registers exactly these two sensors in this order, and stopping removes
            // both.
            Assert.Equal(new[] { SensorType.Accelerometer, SensorType.MagneticField }, _sensors.Registrations.Select(r => r.Type));

            Settle(0);
            Assert.Equal(0, _magnetometer.Bearing, 2);
            // After settling at 0, one reading at 80 moves the bearing to 20, a quarter of the
            // way.
            Face(80);
            Assert.Equal(20, _magnetometer.Bearing, 2);

            _service.StopOrientationTrack();
            Assert.Empty(_sensors.Registrations);
        }

        [Theory]
        [InlineData(-170, 170, -175)]
        [InlineData(170, -170, 175)]
        [InlineData(170, -100, -167.5)]
        public void BearingWrapsAroundAcross180(double from, double to, double expected)
        {
            _service.StartOrientationTrack(false);
            Settle(from);

            Face(to);

            // The step goes the short way round: from 170 to -100 the difference is +90, and a
            // quarter of it gives 192.5, which wraps to -167.5.
            Assert.Equal(expected, _magnetometer.Bearing, 2);
        }

        [Theory]
        [InlineData(SurfaceOrientation.Rotation90, -170)]
        [InlineData(SurfaceOrientation.Rotation180, -80)]
        [InlineData(SurfaceOrientation.Rotation270, 10)]
        public void ScreenRotationTurnsTheBearing(SurfaceOrientation rotation, double expected)
        {
            // The rotation adds to the heading of 100: 90 gives 190, wrapped to -170; 180 gives
            // -80; 270 gives 10.
            Fixture.Activity.WindowManager.DefaultDisplay.Rotation = rotation;
            _service.StartOrientationTrack(true);

            Settle(100);

            Assert.Equal(expected, _magnetometer.Bearing, 2);
        }
    }
}
