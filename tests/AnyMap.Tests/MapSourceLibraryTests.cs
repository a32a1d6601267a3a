/*
 * Tests reading and writing the map-source library XML. FromXmlString and ToXmlString work on a
 * List<MapSource> and on a single MapSource. ToMapSourcesXmlFile and FromMapSourcesXmlFile save
 * and load the library in the files folder. Writing the read-back library must give the same text,
 * which checks that every value read is written again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elverex.AnyMap;
using Elverex.AnyMap.IO;
using Xunit;

namespace AnyMap.Tests
{
    public class MapSourceLibraryTests : AppTest
    {
        /// <summary>
        /// Topo sets every attribute and holds an Unknown element containing a UrlTemplate that
        /// must not be picked up. Mixed uses the MapService element, an unknown region, defaultzoom
        /// 0 and three zoom ranges with different types and WMS settings.
        /// </summary>
        private const string Library = @"<?xml version=""1.0"" encoding=""utf-8""?>
<MapSources>
  <MapSource name=""Topo"" region=""01"" minzoom=""2"" maxzoom=""18"" defaultzoom=""9"" minversion=""4.0"">
    <Extent>-10.5,40,5,52</Extent>
    <Start>51.5,-0.12</Start>
    <Website>https://topo.example</Website>
    <Description>Topographic</Description>
    <Unknown><UrlTemplate>not this one</UrlTemplate></Unknown>
    <UrlTemplate>https://{a-c}.topo.example/{z}/{x}/{y}.png</UrlTemplate>
  </MapSource>
  <MapService name=""Mixed"" region=""99"" type=""tilewms"" defaultzoom=""0"">
    <UrlTemplate>https://all.example/{z}/{x}/{y}</UrlTemplate>
    <ZoomRanges>
      <ZoomRange minzoom=""1"" maxzoom=""8""><UrlTemplate>https://low.example/{z}/{x}/{y}</UrlTemplate></ZoomRange>
      <ZoomRange minzoom=""9"" maxzoom=""15"" type=""ImageWMS""><WmsService version=""1.1.1"" crs=""EPSG:3857"" /><UrlTemplate>https://wms.example/?LAYERS=a</UrlTemplate></ZoomRange>
      <ZoomRange minzoom=""16"" maxzoom=""17""><WmsService version=""1.1.1"" /><UrlTemplate>https://high.example/{q}</UrlTemplate></ZoomRange>
    </ZoomRanges>
  </MapService>
</MapSources>";

        public MapSourceLibraryTests(AppFixture fixture) : base(fixture)
        {
        }

        private static List<MapSource> Read(string xml)
        {
            var sources = new List<MapSource>();
            sources.FromXmlString(xml);
            return sources;
        }

        [Fact]
        public void ReadsTheLibraryAndWritesItBack()
        {
            var sources = Read(Library);

            Assert.Equal(new[] { "Topo", "Mixed" }, sources.Select(s => s.Name));
            var topo = sources[0];
            // The region attribute is kept as a code.
            Assert.Equal("01", topo.Region.Code);
            Assert.Equal((2, 18, 9), (topo.MinZoom, topo.MaxZoom, topo.DefaultZoom));
            // Without a type attribute the source is XYZ.
            Assert.Equal(MapSourceType.XYZ, topo.Type);
            Assert.Equal("4.0", topo.MinVersion);
            // Extent text lists xmin, ymin, xmax, ymax.
            Assert.Equal((-10.5, 40.0, 5.0, 52.0), (topo.Extent.XMin, topo.Extent.YMin, topo.Extent.XMax, topo.Extent.YMax));
            // Start lists the latitude first, then the longitude.
            Assert.Equal((51.5, -0.12), (topo.DefaultLatitude, topo.DefaultLongitude));
            Assert.Equal(("https://topo.example", "Topographic"), (topo.WebSiteUrl, topo.Description));
            // Only the direct UrlTemplate child is taken, not the one inside Unknown.
            Assert.Equal("https://{a-c}.topo.example/{z}/{x}/{y}.png", topo.UrlTemplate);

            var mixed = sources[1];
            // An unknown region falls back to the world; zooms default to 1 and 15.
            Assert.Equal("00", mixed.Region.Code);
            Assert.Equal((1, 15), (mixed.MinZoom, mixed.MaxZoom));
            // A defaultzoom of 0 reads as no default zoom.
            Assert.Null(mixed.DefaultZoom);
            // "tilewms" matches TileWMS, so type names ignore case.
            Assert.Equal(MapSourceType.TileWMS, mixed.Type);
            Assert.Equal(3, mixed.ZoomRanges.Count);
            Assert.Null(mixed.ZoomRanges[0].WmsService);
            // An ImageWMS range keeps its WmsService version and CRS.
            Assert.Equal(("1.1.1", "EPSG:3857"), (mixed.ZoomRanges[1].WmsService.Version, mixed.ZoomRanges[1].WmsService.Crs));
            // A WmsService element of an XYZ range is skipped, and what follows it is read.
            Assert.Null(mixed.ZoomRanges[2].WmsService);
            Assert.Equal("https://high.example/{q}", mixed.ZoomRanges[2].UrlTemplate);

            var again = Read(sources.ToXmlString());
            // A second write matches the first, so a write-read cycle is stable.
            Assert.Equal(sources.ToXmlString(), again.ToXmlString());
            Assert.Equal("01", again[0].Region.Code);
            Assert.Equal("EPSG:3857", again[1].ZoomRanges[1].WmsService.Crs);
        }

        [Fact]
        public void OneSourceGoesToAndFromAString()
        {
            var topo = Read(Library)[0];

            var xml = topo.ToXmlString();
            // Attributes are written in this order, and type is left out for an XYZ source.
            Assert.StartsWith("<MapSource name=\"Topo\" region=\"01\" minzoom=\"2\" maxzoom=\"18\" defaultzoom=\"9\" minversion=\"4.0\">", xml);
            var copy = new MapSource();
            copy.FromXmlString(xml);

            Assert.Equal(copy.ToXmlString(), xml);
        }

        [Fact]
        public void TheLibraryFileGoesThroughTheFileService()
        {
            Read(Library).ToMapSourcesXmlFile();

            // The region attribute is left out for the world default "00", and a missing default
            // zoom is not written.
            Assert.Contains("<MapSource name=\"Mixed\" minzoom=\"1\" maxzoom=\"15\" type=\"TileWMS\">", Fixture.ReadFile("MapSources/MapSources.xml"));
            var sources = new List<MapSource>();
            sources.FromMapSourcesXmlFile();
            Assert.Equal(2, sources.Count);
        }

        [Fact]
        public void AnUnknownTypeOrZoomIsRefused()
        {
            // An unknown type throws ArgumentException, and a zoom that is not a number throws
            // FormatException.
            Assert.Throws<ArgumentException>(() => Read(@"<MapSources><MapSource name=""a"" type=""vector"" /></MapSources>"));
            Assert.Throws<FormatException>(() => Read(@"<MapSources><MapSource name=""a"" minzoom=""low"" /></MapSources>"));
        }
    }
}
