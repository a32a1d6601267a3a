/*
 * Checks pure geometry helpers without the app fixture. WebMercator projects latitude and
 * longitude to metres and measures great-circle distance. MapTile converts between tile numbers
 * and quadkeys. TileSystem turns tiles into pixels and pixels into latitude and longitude.
 * Smoother averages a sliding window of readings.
 */
using System;
using Elverex.AnyMap;
using Elverex.AnyMap.Common;
using Microsoft.MapPoint;
using Xunit;

namespace AnyMap.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void WebMercatorProjectsAndMeasures()
        {
            // At longitude 180 the projected x is half the world's width, π times the 6378137 m
            // equatorial radius, about 20037508.34 m. The equator projects to y 0.
            WebMercator.FromGeographic(0, 180, out var x, out var y);
            Assert.Equal(20037508.34, x, 2);
            Assert.Equal(0, y, 6);

            // At this latitude, the Web Mercator limit, y equals the largest x, so the projected
            // world is square.
            WebMercator.FromGeographic(85.0511287798, 0, out x, out y);
            Assert.Equal(20037508.34, y, 1);

            // One degree along the equator, and London to Paris.
            Assert.Equal(111319.49, WebMercator.Haversine(0, 0, 0, 1), 2);
            // The result is divided by 1000 to get kilometres, and both sides are rounded to whole
            // numbers, so any distance that rounds to 344 km passes.
            Assert.Equal(343.9, WebMercator.Haversine(51.5074, -0.1278, 48.8566, 2.3522) / 1000, 0);
        }

        [Fact]
        public void WebMercatorGivesOriginOutsideTheWorld()
        {
            // A latitude past 90 or a longitude past 180 yields the origin and does not throw.
            WebMercator.FromGeographic(91, 10, out var x, out var y);
            Assert.Equal((0.0, 0.0), (x, y));
            WebMercator.FromGeographic(10, -181, out x, out y);
            Assert.Equal((0.0, 0.0), (x, y));
        }

        [Fact]
        public void MapTilesConvertBetweenQuadKeysAndTiles()
        {
            // Each quadkey digit is the x bit plus twice the y bit, taken from the highest level
            // down. For x=011 and y=101 that gives 0+2·1=2, then 1+0=1, then 1+2=3, so "213".
            var tile = new MapTile(3, 5, 3);
            Assert.Equal("213", tile.QuadKey);

            var back = new MapTile("213");
            Assert.Equal((3, 5, 3), (back.X, back.Y, back.Z));

            // Zoom 0 has no digits, so its quadkey is empty; digit 4 cannot occur, so "124"
            // throws.
            Assert.Equal("", new MapTile(0, 0, 0).QuadKey);
            Assert.Throws<ArgumentException>(() => new MapTile("124"));
        }

        [Fact]
        public void TilePixelsGiveTheirCorners()
        {
            // Tiles are 256 pixels square, so tile (1,1) starts at pixel (256,256).
            TileSystem.TileXYToPixelXY(1, 1, out var px, out var py);
            Assert.Equal((256, 256), (px, py));

            TileSystem.PixelXYToLatLong(0, 0, 1, out var lat, out var lon);
            // At level 1 the map is 512 pixels wide, so pixel (0,0) is its top-left corner: the
            // northern Mercator limit at longitude -180.
            Assert.Equal(85.0511, lat, 4);
            Assert.Equal(-180, lon, 9);

            TileSystem.PixelXYToLatLong(256, 256, 1, out lat, out lon);
            // Pixel (256,256) is the centre of the level-1 map. The latitude is rounded because it
            // is only near 0.
            Assert.Equal((0.0, 0.0), (Math.Round(lat, 9), lon));

            // Beyond the map is its edge.
            TileSystem.PixelXYToLatLong(2048, 2048, 1, out lat, out lon);
            // Pixels past 512 are clamped to the map edge, giving the bottom-right corner.
            Assert.Equal(-85.0511, lat, 4);
            Assert.Equal(180, lon, 9);
        }

        [Fact]
        public void SmootherAveragesTheLastReadings()
        {
            // The window holds 3 readings, and with none the value is NaN rather than 0.
            var smoother = new Smoother(3);
            Assert.True(double.IsNaN(smoother.GetValue()));

            smoother.Add(3);
            smoother.Add(6);
            // Before the window fills, only the readings so far are averaged: (3+6)/2 = 4.5.
            Assert.Equal(4.5, smoother.GetValue());

            smoother.Add(9);
            smoother.Add(12);
            // The oldest reading (3) has been replaced.
            Assert.Equal(9, smoother.GetValue());
        }
    }
}
