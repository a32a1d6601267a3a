/*
 * Tests GpxFile reading and writing GPX through streams. Read parses an in-memory UTF-8 string
 * with FromGpxStream, and readSegments decides whether track segments and their points are loaded.
 * The main test reads the sample and writes it back with ToGpxStream. It checks the output's
 * namespace, element order and time format with XDocument, then reads the output again. Other
 * tests cover empty elements, which values a point writes, points missing a coordinate and files
 * with a foreign root element.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Elverex.AnyMap;
using Elverex.AnyMap.Common;
using Elverex.AnyMap.IO;
using Xunit;

namespace AnyMap.Tests
{
    // In the app's collection, as it changes the local time zone for a while.
    [Collection("App")]
    public class GpxFileTests
    {
        /// <summary>
        /// Metadata that should be skipped, a waypoint with every optional value and a bare one, a
        /// two-point route, and a track whose two segments hold two points and one point; the last
        /// point has its own name and description.
        /// </summary>
        private const string Gpx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<gpx version=""1.1"" creator=""Tester"">
  <metadata><name>ignored</name></metadata>
  <wpt lat=""51.5"" lon=""-0.12""><ele>35.5</ele><time>2020-05-01T10:00:00Z</time><name>Hut</name><desc>Warm</desc></wpt>
  <wpt lat=""47.1"" lon=""8.5"" />
  <rte><name>Route A</name><rtept lat=""1"" lon=""2""><name>R1</name></rtept><rtept lat=""3"" lon=""4"" /></rte>
  <trk><name>Walk</name><desc>Sunday</desc>
    <trkseg><trkpt lat=""10"" lon=""20""><ele>100</ele></trkpt><trkpt lat=""11"" lon=""21"" /></trkseg>
    <trkseg><trkpt lat=""12"" lon=""22""><name>P3</name><desc>Top</desc></trkpt></trkseg>
  </trk>
</gpx>";

        /// <summary>
        /// Each call builds a fresh GpxFile, so no parsed state is shared between checks.
        /// </summary>
        private static GpxFile Read(string xml, bool readSegments)
        {
            var file = new GpxFile();
            file.FromGpxStream(new MemoryStream(Encoding.UTF8.GetBytes(xml)), readSegments);
            return file;
        }

        [Fact]
        public void ReadsWaypointsRoutesTracksAndWritesThemBack()
        {
            // Times are read as local time: a zone away from UTC shows whether they are written
            // back as the same instant.
            var zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
            // TimeZoneInfo caches the local zone, so the cache is cleared for the new TZ to take
            // effect.
            TimeZoneInfo.ClearCachedData();
            try
            {
                ReadAndWriteBack();
            }
            finally
            {
                // Runs even when an assertion fails. A null saved value removes the variable
                // again, and clearing the cache again drops the Berlin zone.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        private static void ReadAndWriteBack()
        {
            var file = Read(Gpx, true);

            Assert.Equal("Tester", file.Creator);
            Assert.Equal(2, file.Waypoints.Count);
            var hut = file.Waypoints[0];
            // Coordinate X holds the longitude and Y the latitude.
            Assert.Equal((-0.12, 51.5), (hut.Coordinate.X, hut.Coordinate.Y));
            Assert.Equal(35.5, hut.Elevation);
            Assert.Equal(("Hut", "Warm"), (hut.Name, hut.Description));
            // Both sides are compared in UTC, since the reader gives the time in local time.
            Assert.Equal(DateTime.Parse("2020-05-01T10:00:00Z").ToUniversalTime(), hut.Time.ToUniversalTime());
            // A missing ele element reads as null, not 0.
            Assert.Null(file.Waypoints[1].Elevation);

            Assert.Equal("Route A", file.Routes.Single().Name);
            Assert.Equal(new[] { "R1", null }, file.Routes[0].Points.Select(p => p.Name));

            var track = file.Tracks.Single();
            Assert.Equal(("Walk", "Sunday"), (track.Name, track.Description));
            // Segments stay separate: 2 points, then 1.
            Assert.Equal(new[] { 2, 1 }, track.Segments.Select(s => s.Points.Count));
            Assert.Equal(100, track.Segments[0].Points[0].Elevation);

            var output = new MemoryStream();
            file.ToGpxStream(output);
            // The written bytes start with a byte order mark, which GetString keeps as U+FEFF; it
            // is trimmed so the text starts with the XML declaration.
            var written = XDocument.Parse(Encoding.UTF8.GetString(output.ToArray()).TrimStart('\uFEFF'));
            // The output is written in the GPX 1.1 namespace even though the sample had none.
            XNamespace ns = "http://www.topografix.com/GPX/1/1";
            Assert.Equal(ns + "gpx", written.Root.Name);
            Assert.Equal("1.1", (string)written.Root.Attribute("version"));
            // Waypoints come first, then routes, then tracks.
            Assert.Equal(new[] { "wpt", "wpt", "rte", "trk" }, written.Root.Elements().Select(e => e.Name.LocalName));

            // 12:00 local time in Berlin is written back as the same instant in UTC, 10:00Z.
            Assert.Equal("2020-05-01T10:00:00Z", (string)written.Root.Element(ns + "wpt").Element(ns + "time"));

            var again = Read(written.ToString(), true);
            Assert.Equal("Hut", again.Waypoints[0].Name);
            Assert.Equal(35.5, again.Waypoints[0].Elevation);
            Assert.Equal("Route A", again.Routes.Single().Name);
            // The route points were lat=1 lon=2 and lat=3 lon=4, so their (X, Y) pairs read back
            // as (2,1) and (4,3).
            Assert.Equal(new[] { (2.0, 1.0), (4.0, 3.0) }, again.Routes[0].Points.Select(p => (p.Coordinate.X, p.Coordinate.Y)));
            Assert.Equal(3, again.Tracks[0].Segments.Sum(s => s.Points.Count));
            Assert.Equal(22, again.Tracks[0].Segments[1].Points[0].Coordinate.X);
        }

        [Fact]
        public void WithoutSegmentsTracksKeepOnlyTheirNameAndDescription()
        {
            // Segments are not loaded, though the track's own name and description still are.
            var file = Read(Gpx, false);

            // The names of points in a second segment are not taken for the track's.
            Assert.Equal(("Walk", "Sunday"), (file.Tracks.Single().Name, file.Tracks[0].Description));
            Assert.Empty(file.Tracks[0].Segments);
            // Skipping segments does not skip waypoints.
            Assert.Equal(2, file.Waypoints.Count);
        }

        [Fact]
        public void EmptyElementsSwallowNothingThatFollows()
        {
            // Track A ends with an empty segment, so the output holds an empty element just before
            // track B. The read-back shows B is not taken into A.
            var file = new GpxFile();
            file.Tracks.Add(new GpxTrack { Name = "A" });
            file.Tracks[0].Segments.Add(new GpxTrackSegment());
            file.Tracks[0].Segments[0].Points.Add(new GpxWaypoint { Coordinate = new Coordinate(1, 2) });
            file.Tracks[0].Segments.Add(new GpxTrackSegment());
            file.Tracks.Add(new GpxTrack { Name = "B" });
            file.Tracks[1].Segments.Add(new GpxTrackSegment());
            file.Tracks[1].Segments[0].Points.Add(new GpxWaypoint { Coordinate = new Coordinate(3, 4) });
            file.Tracks[1].Segments[0].Points.Add(new GpxWaypoint { Coordinate = new Coordinate(5, 6) });
            var output = new MemoryStream();
            file.ToGpxStream(output);
            output.Position = 0;
            var again = new GpxFile();
            again.FromGpxStream(output, true);
            Assert.Equal(new[] { "A", "B" }, again.Tracks.Select(t => t.Name));
            // The empty segment survives as a segment with no points.
            Assert.Equal(new[] { 1, 0 }, again.Tracks[0].Segments.Select(s => s.Points.Count));
            Assert.Equal(new[] { 2 }, again.Tracks[1].Segments.Select(s => s.Points.Count));

            // A self-closing trk gives a track with a null name and does not hide the next trk.
            var tracks = Read(@"<gpx><trk /><trk><name>B</name></trk></gpx>", true).Tracks;
            Assert.Equal(new[] { null, "B" }, tracks.Select(t => t.Name));
            // The wpt after a self-closing rte is still read as a waypoint.
            Assert.Single(Read(@"<gpx><rte /><wpt lat=""1"" lon=""2"" /></gpx>", true).Waypoints);
        }

        [Fact]
        public void WritesOnlyTheValuesAPointHas()
        {
            var file = new GpxFile();
            file.Waypoints.Add(new GpxWaypoint { Coordinate = new Coordinate(8.5, 47.25) });
            var output = new MemoryStream();
            file.ToGpxStream(output);

            var wpt = XDocument.Parse(Encoding.UTF8.GetString(output.ToArray()).TrimStart('\uFEFF')).Root.Elements().Single();
            // lat comes from Y and lon from X, with a period as the decimal separator.
            Assert.Equal("47.25", (string)wpt.Attribute("lat"));
            Assert.Equal("8.5", (string)wpt.Attribute("lon"));
            // Without elevation, time, name or description no child elements are written, and a
            // null Creator leaves out the creator attribute.
            Assert.Empty(wpt.Elements());
            Assert.Null(wpt.Document.Root.Attribute("creator"));
        }

        [Fact]
        public void APointWithoutCoordinatesIsRefused()
        {
            // A waypoint missing lat fails with ArgumentNullException rather than reading as zero.
            Assert.Throws<ArgumentNullException>(() => Read(@"<gpx><wpt lon=""1"" /></gpx>", true));
        }

        [Fact]
        public void AnotherRootReadsNothing()
        {
            // When the root is not gpx, nothing is read and no error is raised, even for a wpt
            // inside it.
            var file = Read(@"<kml><wpt lat=""1"" lon=""2"" /></kml>", true);

            Assert.Null(file.Creator);
            Assert.Empty(file.Waypoints);
        }
    }
}
