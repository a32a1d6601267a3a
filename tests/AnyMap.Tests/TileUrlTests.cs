/*
 * Checks how MapSource and MapZoomRange build tile URLs. Templates may hold {x} {y} {z}, a quadkey
 * {q}, and a mirror range such as {a-c} that is rotated on each call. {k} takes BingMapsKey and
 * {k2} takes LinzMapsKey. The tests also cover choosing a template by zoom range, WMS GetMap
 * requests, cloning, and the default position and zoom.
 */
using System;
using System.Globalization;
using System.Linq;
using Elverex.AnyMap;
using Xunit;

namespace AnyMap.Tests
{
    public class TileUrlTests : AppTest
    {
        public TileUrlTests(AppFixture fixture) : base(fixture)
        {
            // Set in the constructor because xUnit creates a new instance for every test.
            App.Settings.BingMapsKey = "BK";
            App.Settings.LinzMapsKey = "LK";
        }

        [Fact]
        public void TemplatesGiveTileUrlsWithTheMapKeys()
        {
            var xyz = new MapSource { UrlTemplate = "https://{a-c}.tiles.example/{z}/{x}/{y}.png?key={k2}" };
            // GetUrl takes x, y, zoom, so (4, 5, 3) gives /3/4/5; the mirrors rotate a, b, c and
            // back to a, and {k2} becomes LK.
            Assert.Equal(new[] { "https://a.tiles.example/3/4/5.png?key=LK", "https://b.tiles.example/3/4/5.png?key=LK", "https://c.tiles.example/3/4/5.png?key=LK", "https://a.tiles.example/3/4/5.png?key=LK" },
                Enumerable.Range(0, 4).Select(_ => xyz.GetUrl(4, 5, 3)));
            // Only the key is filled in; the other placeholders stay for later substitution.
            Assert.Equal("https://{a-c}.tiles.example/{z}/{x}/{y}.png?key=LK", xyz.AuthorizedUrlTemplate);
            // A new template with fewer mirrors starts its turns afresh.
            xyz.GetUrl(4, 5, 3);
            // The earlier extra call left the rotation on b, yet assigning the {a-b} template
            // restarts at a.
            xyz.UrlTemplate = "https://{a-b}.tiles.example/{z}/{x}/{y}.png";
            Assert.Equal(new[] { "https://a.tiles.example/3/4/5.png", "https://b.tiles.example/3/4/5.png" }, Enumerable.Range(0, 2).Select(_ => xyz.GetUrl(4, 5, 3)));

            var bing = new MapSource { UrlTemplate = "https://t0.tiles.virtualearth.net/tiles/a{q}.jpeg?g=1&key={k}" };
            // Quadkey for x 3 (011), y 5 (101) at zoom 3: each digit is x bit + 2 × y bit from the
            // top, giving 0+2, 1+0, 1+2, that is 213.
            Assert.Equal("https://t0.tiles.virtualearth.net/tiles/a213.jpeg?g=1&key=BK", bing.GetUrl(new MapTile(3, 5, 3)));
            Assert.True(bing.IsBingMaps);
            Assert.False(xyz.IsBingMaps);
        }

        [Fact]
        public void ZoomRangesChooseTheTemplate()
        {
            var source = new MapSource { UrlTemplate = "https://all.example/{z}", ZoomRanges = new System.Collections.Generic.List<MapZoomRange>() };
            source.ZoomRanges.Add(new MapZoomRange(source) { MinZoom = 1, MaxZoom = 8, UrlTemplate = "https://low.example/{z}/{x}/{y}" });
            source.ZoomRanges.Add(new MapZoomRange(source) { MinZoom = 9, MaxZoom = 12, UrlTemplate = "https://high.example/{q}" });

            // Zoom 8 falls in 1–8 and uses the low template; zoom 9 uses the high one, where x 1,
            // y 1 gives a nine-digit quadkey ending in 3.
            Assert.Equal("https://low.example/8/1/2", source.GetUrl(1, 2, 8));
            Assert.Equal("https://high.example/000000003", source.GetUrl(1, 1, 9));
            // Zoom 13 lies outside every range and yields an empty string rather than the source's
            // own template.
            Assert.Equal("", source.GetUrl(1, 1, 13));
        }

        [Fact]
        public void WmsRequestsCoverTheTile()
        {
            // TileWMS defaults to version 1.3.0 and EPSG:4326 with 256-pixel tiles; under 1.3.0
            // this CRS lists latitude first, so the bounding box reads 0, 0, 85.0511…, 180, the
            // Web Mercator latitude limit.
            var source = new MapSource { Type = MapSourceType.TileWMS, UrlTemplate = "https://wms.example/?LAYERS=a" };
            // Tile (1, 0) of level 1 is the north-east quarter of the world.
            var url = source.GetUrl(1, 0, 1);
            Assert.Equal("https://wms.example/?LAYERS=a&SERVICE=WMS&VERSION=1.3.0&REQUEST=GetMap&FORMAT=image%2Fpng&TRANSPARENT=true&CRS=EPSG%3A4326&WIDTH=256&HEIGHT=256&BBOX=0%2C0%2C85.05112877980659%2C180", url);

            // The range overrides version and CRS; version 1.1.1 sends SRS instead of CRS, and
            // EPSG:3857 gives metres, with 20037508.34 the half-width of the Web Mercator world.
            var range = new MapZoomRange(source) { SourceType = MapSourceType.ImageWMS, MinZoom = 1, MaxZoom = 1, UrlTemplate = "https://wms.example/?LAYERS=b" };
            range.WmsService.Version = "1.1.1";
            range.WmsService.Crs = "EPSG:3857";
            var bbox = range.GetUrl(1, 0, 1).Split("BBOX=")[1].Split("%2C").Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Assert.Contains("&VERSION=1.1.1&", range.GetUrl(1, 0, 1));
            Assert.Contains("&SRS=EPSG%3A3857&", range.GetUrl(1, 0, 1));
            Assert.Equal(0, bbox[0], 3);
            Assert.Equal(0, bbox[1], 3);
            Assert.Equal(20037508.34, bbox[2], 1);
            Assert.Equal(20037508.34, bbox[3], 1);
        }

        [Fact]
        public void Wms130ListsTheAxesInTheOrderOfTheCrs()
        {
            var source = new MapSource { Type = MapSourceType.TileWMS, UrlTemplate = "https://wms.example/?LAYERS=a" };
            var range = new MapZoomRange(source) { SourceType = MapSourceType.TileWMS, MinZoom = 14, MaxZoom = 14, UrlTemplate = "https://wms.example/?LAYERS=b" };
            range.WmsService.Crs = "EPSG:3857";
            // Under 1.3.0, EPSG:3857 keeps easting-first order; the box is about 2445.99 m wide,
            // which matches 40075016.69 / 2^14 for one tile at zoom 14.
            var url = range.GetUrl(8580, 5738, 14);
            Assert.Contains("&VERSION=1.3.0&", url);
            var bbox = url.Split("BBOX=")[1].Split("%2C").Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(new[] { 949042.14, 6000000.97, 951488.13, 6002446.96 }, bbox.Select(v => Math.Round(v, 2)));
        }

        [Fact]
        public void CloneRebuildsRangesForTheCopy()
        {
            var source = new MapSource { Name = "A", MinZoom = 2, MaxZoom = 18, Region = App.GeographicRegions[1], UrlTemplate = "https://all.example/{z}" };
            source.ZoomRanges = new System.Collections.Generic.List<MapZoomRange> { new MapZoomRange(source) { MinZoom = 2, MaxZoom = 18, SourceType = MapSourceType.TileWMS, UrlTemplate = "https://wms.example/?k={k}" } };
            source.ZoomRanges[0].WmsService.Crs = "EPSG:3857";

            // The copy gets new zoom range objects, which still carry the WMS CRS, so its URLs
            // equal the original's.
            var copy = source.Clone();

            Assert.Equal(("A", 2, 18, "01"), (copy.Name, copy.MinZoom, copy.MaxZoom, copy.Region.Code));
            Assert.NotSame(source.ZoomRanges[0], copy.ZoomRanges[0]);
            Assert.Equal("EPSG:3857", copy.ZoomRanges[0].WmsService.Crs);
            Assert.Equal(source.GetUrl(0, 0, 2), copy.GetUrl(0, 0, 2));
        }

        [Fact]
        public void DefaultsComeFromZoomsAndRegion()
        {
            // Both defaults pick 6 for zooms 2–18, while a single-level range 5–5 yields 5.
            Assert.Equal(6, MapSource.GetBestDefaultZoom(2, 18));
            Assert.Equal(6, MapSource.GetBestDefaultZoom2(2, 18));
            Assert.Equal(5, MapSource.GetBestDefaultZoom2(5, 5));

            var source = new MapSource { MinZoom = 2, MaxZoom = 18, Region = App.GeographicRegions[1] };
            // Without its own values the source takes latitude and longitude from its region and
            // zoom from the best default; values that are set take precedence.
            Assert.Equal((47.0, 12.0, 6), (source.EffectiveDefaultLatitude, source.EffectiveDefaultLongitude, source.EffectiveDefaultZoom));
            source.DefaultLatitude = 1;
            source.DefaultZoom = 10;
            Assert.Equal((1.0, 10), (source.EffectiveDefaultLatitude, source.EffectiveDefaultZoom));
        }
    }
}
