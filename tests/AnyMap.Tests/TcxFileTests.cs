/*
 * Reads TCX XML through GpxFile.FromTcxStream and checks how it maps onto tracks. Each Activity
 * becomes a track, each Track element a segment, and each Trackpoint with a Position becomes a
 * point. Longitude goes into X, latitude into Y and AltitudeMeters into the elevation. The creator
 * is taken from the Creator Name, or a default when there is none, and no waypoints or routes are
 * produced.
 */
using System.IO;
using System.Linq;
using System.Text;
using Elverex.AnyMap.Common;
using Elverex.AnyMap.IO;
using Xunit;

namespace AnyMap.Tests
{
    public class TcxFileTests
    {
        private static GpxFile Read(string xml)
        {
            var file = new GpxFile();
            // The text is turned into UTF-8 bytes in a memory stream, so the reader sees it as it
            // would a file.
            file.FromTcxStream(new MemoryStream(Encoding.UTF8.GetBytes(xml)), true);
            return file;
        }

        [Fact]
        public void ActivitiesBecomeTracksAndPositionedTrackpointsPoints()
        {
            var file = Read(@"<?xml version=""1.0""?>
<TrainingCenterDatabase>
  <Activities>
    <Activity Sport=""Biking"">
      <Lap>
        <Track>
          <Trackpoint><Time>2021-03-01T08:00:00Z</Time><Position><LatitudeDegrees>47.1</LatitudeDegrees><LongitudeDegrees>8.5</LongitudeDegrees></Position><AltitudeMeters>420.5</AltitudeMeters></Trackpoint>
          <Trackpoint><Time>2021-03-01T08:00:05Z</Time></Trackpoint>
          <Trackpoint />
        </Track>
        <Track>
          <Trackpoint><Position><LatitudeDegrees>47.2</LatitudeDegrees><LongitudeDegrees>8.6</LongitudeDegrees></Position></Trackpoint>
        </Track>
      </Lap>
      <Lap><Track></Track></Lap>
      <Creator><Name>Edge 500</Name><Version>1</Version></Creator>
    </Activity>
    <Activity><Lap><Track><Trackpoint><Position><LatitudeDegrees>1</LatitudeDegrees></Position></Trackpoint></Track></Lap></Activity>
  </Activities>
</TrainingCenterDatabase>");

            Assert.Equal("Edge 500", file.Creator);
            // Two Activity elements give two tracks.
            Assert.Equal(2, file.Tracks.Count);
            Assert.Empty(file.Waypoints);
            Assert.Empty(file.Routes);

            var first = file.Tracks[0];
            // The three Track elements of the first activity give three segments, even across
            // laps: 1 point, because the time-only and empty trackpoints have no Position, then 1,
            // then 0 for the empty Track.
            Assert.Equal(new[] { 1, 1, 0 }, first.Segments.Select(s => s.Points.Count));
            var point = first.Segments[0].Points[0];
            Assert.Equal((8.5, 47.1), (point.Coordinate.X, point.Coordinate.Y));
            Assert.Equal(420.5, point.Elevation);

            // A position without longitude keeps the point at longitude 0.
            var partial = file.Tracks[1].Segments[0].Points.Single();
            Assert.Equal((0.0, 1.0), (partial.Coordinate.X, partial.Coordinate.Y));
        }

        [Fact]
        public void WithoutACreatorNameTheDefaultCreatorIsUsed()
        {
            // A single empty Activity still yields one track.
            var file = Read("<TrainingCenterDatabase><Activities><Activity /></Activities></TrainingCenterDatabase>");

            Assert.Equal("Garmin TCX recorder", file.Creator);
            Assert.Single(file.Tracks);
        }
    }
}
