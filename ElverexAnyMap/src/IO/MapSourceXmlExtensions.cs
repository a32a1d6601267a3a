/*
 * Converts map source definitions to and from XML, either as a list under a MapSources root (a
 * MapServices root with MapService children is also read) or as a single MapSource fragment, with
 * file variants that go through FileX. Reading walks one XmlReader forward: FromXmlString hands
 * each source element to ReadMapSource, which reads attributes and then children, passing
 * ZoomRanges to ReadMapZoomRanges and each ZoomRange to ReadMapZoomRange. Each nested reader
 * returns with the reader on its own end tag, so the enclosing loop's next Read continues from
 * there. Regions are looked up in App.Current.GeographicRegions, so that list must be filled
 * before reading. Writing emits optional attributes and elements only when they hold a value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Elverex.AnyMap.Common.IO;
using Xamarin.Forms;

namespace Elverex.AnyMap.IO
{
    public static class MapSourceXmlExtensions
    {
        #region Fields

        /// <summary>
        /// These are strings because they stand in for a missing attribute before int.Parse, for
        /// both a source and each of its zoom ranges.
        /// </summary>
        private const string DEFAULT_MINZOOM = "1";
        private const string DEFAULT_MAXZOOM = "15";

        #endregion

        #region Public Methods

        /// <summary>
        /// Sources are appended to the list, which is not cleared first, so loading twice into the
        /// same list duplicates every entry.
        /// </summary>
        public static void FromMapSourcesXmlFile(this List<MapSource> mapSources)
        {
            mapSources.FromMapSourcesXmlFile(String.Format("{0}/MapSources.xml", FilePaths.MapSources));
        }

        /// <summary>
        /// The whole file is read into a string and the stream is closed before any parsing starts.
        /// </summary>
        public static void FromMapSourcesXmlFile(this List<MapSource> mapSources, string path)
        {
            string fileContents;

            using (StreamReader reader = new StreamReader(FileX.OpenRead(path)))
            {
                fileContents = reader.ReadToEnd();
            }

            mapSources.FromXmlString(fileContents);
        }

        /// <summary>
        /// For example, with "&lt;MapSources&gt;&lt;MapSource name="A"/&gt;&lt;/MapSources&gt;",
        /// the first Read lands on the declaration or the root, and the loop's Reads reach
        /// MapSource. ReadMapSource returns at once because the element is self-closing, the source
        /// is added, and the next Read meets the MapSources end tag and stops the loop.
        /// </summary>
        public static void FromXmlString(this List<MapSource> mapSources, string xml)
        {
            XmlReader reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings() { IgnoreWhitespace = true, IgnoreComments = true, IgnoreProcessingInstructions = true });
            reader.Read(); // Skips XmlDeclaration node because IgnoreXmlDeclaration doesn't seem to work 
            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "MapService":
                        case "MapSource":
                            MapSource mapSource = new MapSource();

                            ReadMapSource(mapSource, reader);

                            mapSources.Add(mapSource);

                            break;
                    }
                }

                // End of section
                if (reader.NodeType == XmlNodeType.EndElement && (reader.Name == "MapServices" || reader.Name == "MapSources"))
                    break;
            }
            while (!reader.EOF);
        }

        /// <summary>
        /// The single Read puts the reader on the first node, so the fragment must start with the
        /// source element, as ToXmlString(MapSource) writes it with no declaration. Fields are
        /// written into the given object rather than into a new one.
        /// </summary>
        public static void FromXmlString(this MapSource mapSource, string xml)
        {
            XmlReader reader = XmlReader.Create(new StringReader(xml));
            reader.Read();

            ReadMapSource(mapSource, reader);
        }

        public static void ToMapSourcesXmlFile(this List<MapSource> mapSources)
        {
            mapSources.ToMapSourcesXmlFile(String.Format("{0}/MapSources.xml", FilePaths.MapSources));
        }

        /// <summary>
        /// The file's encoding comes from the StreamWriter, not from the XmlWriter settings used to
        /// build the string.
        /// </summary>
        public static void ToMapSourcesXmlFile(this List<MapSource> mapSources, string path)
        {
            using (StreamWriter writer = new StreamWriter(FileX.Create(path)))
            {
                writer.Write(mapSources.ToXmlString());
            }
        }

        /// <summary>
        /// An empty list gives an empty MapSources element.
        /// </summary>
        public static string ToXmlString(this List<MapSource> mapSources)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(builder, new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = Encoding.UTF8, Indent = true });

            writer.WriteStartElement("MapSources");

            foreach (MapSource mapSource in mapSources)
            {
                WriteMapSource(mapSource, writer);
            }

            writer.WriteEndElement();

            // XmlWriter buffers its output, so without this Flush the builder could still be
            // missing the final elements when it is read.
            writer.Flush();
            return builder.ToString();
        }

        /// <summary>
        /// This output has no indentation and no declaration, which is the form the single-source
        /// FromXmlString reads back.
        /// </summary>
        public static string ToXmlString(this MapSource mapSource)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(builder, new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = Encoding.UTF8 });

            WriteMapSource(mapSource, writer);

            writer.Flush();
            return builder.ToString();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Leaves the reader on the closing MapSource element, or on a self-closing one, so the
        /// caller's loop can carry on from there.
        /// </summary>
        private static void ReadMapSource(MapSource mapSource, XmlReader reader)
        {
            mapSource.Name = reader.GetAttribute("name");

            // Default to world, if no region found
            string regionCode = reader.GetAttribute("region") ?? Common.GeographicRegions.World;
            // The region attribute is matched against the loaded region codes. An unknown code,
            // such as region="XX" when no region has that code, falls back to the World entry. If
            // World itself is not loaded, Region ends up null.
            var regionsFound = App.Current.GeographicRegions.Where(r => r.Code == regionCode);
            if (regionsFound.FirstOrDefault() != null)
                mapSource.Region = regionsFound.FirstOrDefault();
            else
                mapSource.Region =
                    App.Current.GeographicRegions.Where(r => r.Code == Common.GeographicRegions.World).FirstOrDefault();

            // A value that is not a number makes int.Parse throw, which stops the whole load.
            mapSource.MinZoom = int.Parse(reader.GetAttribute("minzoom") ?? DEFAULT_MINZOOM);
            mapSource.MaxZoom = int.Parse(reader.GetAttribute("maxzoom") ?? DEFAULT_MAXZOOM);

            // Treat 0 as the same as no default
            mapSource.DefaultZoom = int.Parse(reader.GetAttribute("defaultzoom") ?? "0");
            if (mapSource.DefaultZoom == 0)
                mapSource.DefaultZoom = null;

            // Parsing ignores case, so type="tilewms" gives TileWMS. A missing type gives XYZ, and
            // an unknown name makes Enum.Parse throw.
            mapSource.Type = (MapSourceType) Enum.Parse(typeof(MapSourceType), reader.GetAttribute("type") ?? MapSourceType.XYZ.ToString(), true);
            mapSource.MinVersion = reader.GetAttribute("minversion");
            // The start position is cleared so that only a Start child sets it, which matters when
            // an existing object is refilled from a fragment.
            mapSource.DefaultLatitude = null;
            mapSource.DefaultLongitude = null;

            // A self-closing source has no children and no end element to wait for.
            if (reader.IsEmptyElement)
                return;

            // Children are matched by name, so their order in the file does not matter to this
            // loop.
            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "Description":
                            mapSource.Description = reader.GetElementText();
                            break;

                        case "Extent":
                            // The text holds four comma-separated numbers parsed with the
                            // invariant culture, in the order WriteMapSource writes them: XMin,
                            // YMin, XMax, YMax. For example, "-10.5,49.8,2.1,61.0". Fewer than
                            // four values throws; any extra values are ignored.
                            string[] extentValues = reader.GetElementText().Split(',');
                            mapSource.Extent = new Extent(double.Parse(extentValues[0], System.Globalization.CultureInfo.InvariantCulture), double.Parse(extentValues[1], System.Globalization.CultureInfo.InvariantCulture), double.Parse(extentValues[2], System.Globalization.CultureInfo.InvariantCulture), double.Parse(extentValues[3], System.Globalization.CultureInfo.InvariantCulture));
                            break;

                        case "Start":
                            // The text is "latitude,longitude": "51.5,-0.12" gives DefaultLatitude
                            // 51.5 and DefaultLongitude -0.12.
                            string[] startValues = reader.GetElementText().Split(',');
                            mapSource.DefaultLatitude = double.Parse(startValues[0], System.Globalization.CultureInfo.InvariantCulture);
                            mapSource.DefaultLongitude = double.Parse(startValues[1], System.Globalization.CultureInfo.InvariantCulture);
                            break;

                        case "UrlTemplate":
                            mapSource.UrlTemplate = reader.GetElementText();
                            break;

                        case "Website":
                            mapSource.WebSiteUrl = reader.GetElementText();
                            break;

                        case "ZoomRanges":
                            // This replaces any zoom ranges the source already had with the ones
                            // read here.
                            ReadMapZoomRanges(mapSource, reader);
                            break;

                        default:
                            // Unknown elements are skipped whole, so their children are not
                            // mistaken for known ones. The reader stops on their end tag, so the
                            // loop's Read does not pass over the next element.
                            if (!reader.IsEmptyElement)
                                reader.ReadSubtree().Close();
                            break;
                    }
                }

                // End of section
                if (reader.NodeType == XmlNodeType.EndElement && (reader.Name == "MapService" || reader.Name == "MapSource"))
                    break;
            }
            while (!reader.EOF);
        }

        /// <summary>
        /// Only the attributes are read and the reader is not moved; a missing version or crs falls
        /// back to the WmsService defaults.
        /// </summary>
        private static void ReadMapWmsService(WmsService service, XmlReader reader)
        {
            service.Version = reader.GetAttribute("version") ?? WmsService.DefaultVersion;
            service.Crs = reader.GetAttribute("crs") ?? WmsService.DefaultCrs;
        }

        /// <summary>
        /// A missing minzoom or maxzoom takes the same defaults as a source does, and a missing
        /// type gives XYZ. The loop then reads children until this range's end tag.
        /// </summary>
        private static void ReadMapZoomRange(MapZoomRange zoomRange, XmlReader reader)
        {
            zoomRange.MinZoom = int.Parse(reader.GetAttribute("minzoom") ?? DEFAULT_MINZOOM);
            zoomRange.MaxZoom = int.Parse(reader.GetAttribute("maxzoom") ?? DEFAULT_MAXZOOM);
            zoomRange.SourceType = (MapSourceType) Enum.Parse(typeof(MapSourceType), reader.GetAttribute("type") ?? MapSourceType.XYZ.ToString(), true);

            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "WmsService":
                            // WMS settings apply only to ImageWMS and TileWMS ranges. For other
                            // types the element is skipped whole, and closing the subtree reader
                            // leaves the main reader on that element's end tag.
                            if (zoomRange.SourceType == MapSourceType.ImageWMS || zoomRange.SourceType == MapSourceType.TileWMS)
                                ReadMapWmsService(zoomRange.WmsService, reader);
                            else
                                reader.ReadSubtree().Close();
                            break;

                        case "UrlTemplate":
                            zoomRange.UrlTemplate = reader.GetElementText();
                            break;

                        default:
                            if (!reader.IsEmptyElement)
                                reader.ReadSubtree().Close();
                            break;
                    }
                }

                // End of section
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "ZoomRange")
                    break;
            }
            while (!reader.EOF);
        }

        /// <summary>
        /// Each range is added to the list before its contents are read, and is built with its
        /// parent source. The loop ends on the ZoomRanges end tag, after ReadMapZoomRange has
        /// consumed each range's own end tag.
        /// </summary>
        private static void ReadMapZoomRanges(MapSource mapSource, XmlReader reader)
        {
            mapSource.ZoomRanges = new List<MapZoomRange>();

            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element && reader.Name == "ZoomRange")
                {
                    MapZoomRange zoomRange = new MapZoomRange(mapSource);
                    mapSource.ZoomRanges.Add(zoomRange);

                    ReadMapZoomRange(zoomRange, reader);
                }

                // End of section
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "ZoomRanges")
                    break;
            }
            while (!reader.EOF);
        }

        /// <summary>
        /// The name is always written. Region is skipped when it is World and type is skipped when
        /// it is XYZ, which are the values the reader assumes when those attributes are missing.
        /// </summary>
        private static void WriteMapSource(MapSource mapSource, XmlWriter writer)
        {
            writer.WriteStartElement("MapSource");

            writer.WriteAttributeString("name", mapSource.Name);

            if (mapSource.Region.Code != Common.GeographicRegions.World)
                writer.WriteAttributeString("region", mapSource.Region.Code);

            if (mapSource.MinZoom != 0)
                writer.WriteAttributeString("minzoom", mapSource.MinZoom.ToString());

            if (mapSource.MaxZoom != 0)
                writer.WriteAttributeString("maxzoom", mapSource.MaxZoom.ToString());

            if (mapSource.DefaultZoom != null)
                writer.WriteAttributeString("defaultzoom", mapSource.DefaultZoom.ToString());

            if (mapSource.Type != MapSourceType.XYZ)
                writer.WriteAttributeString("type", mapSource.Type.ToString());

            if (!String.IsNullOrEmpty(mapSource.MinVersion))
                writer.WriteAttributeString("minversion", mapSource.MinVersion);

            // The four bounds are joined with commas in the order XMin, YMin, XMax, YMax, which is
            // the order ReadMapSource splits them in.
            if (mapSource.Extent != null)
                writer.WriteElementString("Extent", String.Format("{0},{1},{2},{3}", mapSource.Extent.XMin.ToStringInvariant(), mapSource.Extent.YMin.ToStringInvariant(), mapSource.Extent.XMax.ToStringInvariant(), mapSource.Extent.YMax.ToStringInvariant()));

            if (!String.IsNullOrEmpty(mapSource.WebSiteUrl))
                writer.WriteElementString("Website", mapSource.WebSiteUrl);

            if (!String.IsNullOrEmpty(mapSource.Description))
                writer.WriteElementString("Description", mapSource.Description);

            if (!String.IsNullOrEmpty(mapSource.UrlTemplate))
                writer.WriteElementString("UrlTemplate", mapSource.UrlTemplate);

            // When ZoomRanges is null the condition is false, so a null list is treated the same
            // as an empty one and no element is written.
            if (mapSource.ZoomRanges?.Count > 0)
                WriteMapZoomRanges(mapSource.ZoomRanges, writer);

            // Start is written only when both coordinates are set, as "latitude,longitude", the
            // order ReadMapSource reads back.
            if (mapSource.DefaultLatitude != null && mapSource.DefaultLongitude != null)
                writer.WriteElementString("Start", String.Format("{0},{1}", mapSource.DefaultLatitude.ToStringInvariant(), mapSource.DefaultLongitude.ToStringInvariant()));

            writer.WriteEndElement();
        }

        /// <summary>
        /// Only attributes that differ from the WmsService defaults are written, so an element that
        /// matches the defaults would have no attributes.
        /// </summary>
        private static void WriteMapWmsService(WmsService service, XmlWriter writer)
        {
            writer.WriteStartElement("WmsService");
            if (service.Version != WmsService.DefaultVersion)
                writer.WriteAttributeString("version", service.Version);
            if (service.Crs != WmsService.DefaultCrs)
                writer.WriteAttributeString("crs", service.Crs);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Unlike on a source, minzoom and maxzoom are always written on each range. The WmsService
        /// element is written only when it is present and not default.
        /// </summary>
        private static void WriteMapZoomRanges(List<MapZoomRange> zoomRanges, XmlWriter writer)
        {
            writer.WriteStartElement("ZoomRanges");

            foreach (MapZoomRange zoomRange in zoomRanges)
            {
                writer.WriteStartElement("ZoomRange");

                writer.WriteAttributeString("minzoom", zoomRange.MinZoom.ToString());
                writer.WriteAttributeString("maxzoom", zoomRange.MaxZoom.ToString());

                if (zoomRange.SourceType != MapSourceType.XYZ)
                    writer.WriteAttributeString("type", zoomRange.SourceType.ToString());

                if (zoomRange.WmsService != null && zoomRange.WmsService.IsDefault == false)
                    WriteMapWmsService(zoomRange.WmsService, writer);

                writer.WriteElementString("UrlTemplate", zoomRange.UrlTemplate);

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        #endregion
    }
}
