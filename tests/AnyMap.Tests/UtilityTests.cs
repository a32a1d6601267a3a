/*
 * Covers the text helpers that format measurements, bearings, durations, coordinates, file sizes
 * and file types, all driven by App.Settings. Each test changes DisplayUnits or CoordinateFormat
 * and reads back the strings. The icon test first fills the App collections of loaded routes,
 * tracks and waypoints, because the icon chosen depends on which collection holds the file name.
 * Sorting is checked in place on a plain array.
 */
using System.Collections.Generic;
using System.Globalization;
using Elverex.AnyMap;
using Elverex.AnyMap.Common;
using Xunit;

namespace AnyMap.Tests
{
    public class UtilityTests : AppTest
    {
        public UtilityTests(AppFixture fixture) : base(fixture)
        {
            // Uses the invariant culture so that decimals print with a period and the expected
            // strings do not depend on the device culture.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        private void Units(DisplayUnits units) => App.Settings.DisplayUnits = units;

        [Fact]
        public void DisplayTextsFollowTheSettings()
        {
            // In metric, 1500 m gives 1.5km and 123456 m gives 123.5km. Passing false leaves the
            // unit off the altitude.
            Assert.Equal(("1000m", "1.5km", "123.5km", "1000"), (Utility.GetAltitudeDescription(1000), Utility.GetDistanceDescription(1500), Utility.GetDistanceDescription(123456), Utility.GetAltitudeDescription(1000, false)));
            Units(DisplayUnits.Imperial);
            // Imperial converts 1000 m / 0.3048 = 3280.8 to 3281ft. For 500 m it shows feet
            // (1640ft), and 1000 m becomes 0.62mi.
            Assert.Equal(("3281ft", "1640ft", "0.62mi", "3281"), (Utility.GetAltitudeDescription(1000), Utility.GetDistanceDescription(500), Utility.GetDistanceDescription(1000), Utility.GetAltitudeDescription(1000, false)));
            Units(DisplayUnits.US);
            // For the same kind of short distance, US switches to yards where Imperial used feet:
            // 100 m ≈ 109.4 yd shows as 109yd, and 200000 m ≈ 124.27 mi shows as 124.3mi.
            Assert.Equal(("3281ft", "109yd", "0.62mi", "124.3mi"), (Utility.GetAltitudeDescription(1000), Utility.GetDistanceDescription(100), Utility.GetDistanceDescription(1000), Utility.GetDistanceDescription(200000)));

            // A bearing of -45 is shown as 315°. Symbols cover 22.5° sectors: 200 / 22.5 ≈ 8.9,
            // which rounds to sector 9, SSW. A bearing of -180 lands on S.
            Assert.Equal(("315°", "E", "SSW", "N", "S"), (Utility.GetBearingDescription(-45), Utility.GetBearingSymbolDescription(90), Utility.GetBearingSymbolDescription(200), Utility.GetBearingSymbolDescription(0), Utility.GetBearingSymbolDescription(-180)));
            // Zero seconds is shown as a dash. 90061 = 86400 + 3600 + 60 + 1, so it reads 1 day,
            // 01:01:01.
            Assert.Equal(("-", "00:01:30", "1 day, 01:01:01", "3 days, 00:00:00"), (Utility.GetDurationDescription(0), Utility.GetDurationDescription(90), Utility.GetDurationDescription(90061), Utility.GetDurationDescription(3 * 86400)));
        }

        [Fact]
        public void EachBearingSymbolSpansASixteenthOfTheCircle()
        {
            // 145 / 22.5 ≈ 6.4 rounds to SE. 350 / 22.5 ≈ 15.6 rounds to 16, which wraps back to
            // N.
            Assert.Equal(("E", "SE", "N"), (Utility.GetBearingSymbolDescription(100), Utility.GetBearingSymbolDescription(145), Utility.GetBearingSymbolDescription(350)));
        }

        [Fact]
        public void MetresRoundBeforeTheirUnitIsChosen()
        {
            // 999.6 rounds to 1000 before the unit is chosen, so it shows as 1km rather than
            // 1000m.
            Assert.Equal(("999m", "1km"), (Utility.GetDistanceDescription(999.4), Utility.GetDistanceDescription(999.6)));
        }

        [Fact]
        public void CoordinatesShowInTheChosenFormat()
        {
            Assert.Equal("51.5074°", Utility.GetLatLonDescription(51.5074));
            App.Settings.CoordinateFormat = CoordinateFormats.DegreesMinutes;
            // The minutes are 0.5074 × 60 = 30.444.
            Assert.Equal("51° 30.444'", Utility.GetLatLonDescription(51.5074));
            App.Settings.CoordinateFormat = CoordinateFormats.DegreesMinutesSeconds;
            // The leftover 0.444 minutes × 60 = 26.64 seconds.
            Assert.Equal("51° 30' 26.64\"", Utility.GetLatLonDescription(51.5074));
            // The minus sign is kept even with zero degrees. 0.1275 × 60 = 7.65 gives 7', and 0.65
            // × 60 = 39".
            Assert.Equal("-0° 7' 39\"", Utility.GetLatLonDescription(-0.1275));
            // Seconds that round up to a whole minute carry into the minutes.
            Assert.Equal(("-41° 18' 0\"", "46° 33' 0\"", "-33° 51' 24.48\""), (Utility.GetLatLonDescription(-41.3), Utility.GetLatLonDescription(46.55), Utility.GetLatLonDescription(-33.8568)));
        }

        [Fact]
        public void SizesAndFileTypesAreNamed()
        {
            // 9999 stays in bytes while 10000 switches to KB: 10000 / 1024 ≈ 9.77 shows as 9.8 KB.
            // 16252928 / 1048576 = 15.5 MB, and passing false drops the fraction to give 15 MB.
            Assert.Equal(("9999 bytes", "9.8 KB", "500 KB", "15.5 MB", "15 MB", "500 MB"), (Utility.GetSizeDescription(9999), Utility.GetSizeDescription(10000), Utility.GetSizeDescription(512000), Utility.GetSizeDescription(16252928), Utility.GetSizeDescription(16252928, false), Utility.GetSizeDescription(524288000)));
            // The extension is matched whatever its case, and an unknown one is named just "file".
            Assert.Equal(("offline map file", "GPX file", "training center file", "file"), (Utility.GetFileTypeDescription("a.ANMT"), Utility.GetFileTypeDescription("b.gpx"), Utility.GetFileTypeDescription("c.Tcx"), Utility.GetFileTypeDescription("d.kml")));
        }

        [Fact]
        public void TrackIconsTakeTheTrackColour()
        {
            // Gives the recording, a loaded route and a loaded track three different colours.
            // Huts.gpx holds waypoints only, so it has no colour.
            App.TrackRecorder.CurrentTrack.Colour = GpxTrackColour.Green;
            App.CurrentRoutes["Route.gpx"] = new List<GpxRoute> { new GpxRoute { Colour = GpxTrackColour.Blue } };
            App.CurrentTracks["Ride.tcx"] = new List<GpxTrack> { new GpxTrack { Colour = GpxTrackColour.Red } };
            App.CurrentWaypoints["Huts.gpx"] = new List<GpxWaypoint>();

            // Current.gpx2 takes the colour of the track being recorded.
            Assert.Equal("icon-map-green.png", Utility.GetTrackImageName("Current.gpx2", false));
            // For a loaded file, the flag switches from the map icon to the file-type icon, and
            // the colour is kept.
            Assert.Equal(("icon-map-blue.png", "icon-gpx-blue.png"), (Utility.GetTrackImageName("Route.gpx", false), Utility.GetTrackImageName("Route.gpx", true)));
            Assert.Equal("icon-tcx-red.png", Utility.GetTrackImageName("Ride.tcx", true));
            // A file that is loaded with waypoints only gets the map icon in black.
            Assert.Equal("icon-map-black.png", Utility.GetTrackImageName("Huts.gpx", false));
            // A file that is not loaded gets the gpx icon in black, even with false.
            Assert.Equal("icon-gpx-black.png", Utility.GetTrackImageName("Other.gpx", false));
        }

        [Fact]
        public void FileNamesSortWithoutFolderOrExtension()
        {
            var files = new[] { "/t/b.gpx", "/s/a.tcx", "/t/C.gpx" };
            Utility.SortFileNames(files);
            // The files sort by their names without folder or extension, ignoring case: a, b, C.
            Assert.Equal(new[] { "/s/a.tcx", "/t/b.gpx", "/t/C.gpx" }, files);

            // Files sharing that name are all kept, ordered by their whole names.
            files = new[] { "Walk.tcx", "Walk.gpx", "Hike.gpx" };
            Utility.SortFileNames(files);
            Assert.Equal(new[] { "Hike.gpx", "Walk.gpx", "Walk.tcx" }, files);
        }
    }
}
