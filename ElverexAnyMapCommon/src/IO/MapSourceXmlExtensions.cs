/*
 * Converts map source definitions between MapSource objects and XML, either as a list under a
 * MapSources root or as a single MapSource element, and to or from a file through FileX. Reading
 * is a single forward-only XmlReader walk. The source and zoom-range readers start on their
 * element's start tag, take the attributes there, then read children until that element's end tag
 * or the end of input, so the caller's next Read moves on. Absent attributes take defaults: zoom 1
 * to 15, projection EPSG:3857, the World region and type XYZ. Region codes are resolved against
 * App.Current.GeographicRegions.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


namespace Elverex.AnyMap.Common.IO
{
	public static class MapSourceXmlExtensions
	{
		/// <summary>
		/// Zoom limits used when a MapSource or ZoomRange element has no minzoom or maxzoom
		/// attribute. They are kept as strings so they pass straight to int.Parse.
		/// </summary>
		private const string DEFAULT_MINZOOM = "1";
        private const string DEFAULT_MAXZOOM = "15";

        #region --> Public Methods <--

        /// <summary>
        /// Appends to the list and does not clear it first. The path is a fixed literal, the same
        /// one the parameterless ToMapSourcesXmlFile writes.
        /// </summary>
        public static void FromMapSourcesXmlFile(this List<MapSource> mapSources)
        {
            FromMapSourcesXmlFile(mapSources, "./MapSources/MapSources.xml");
        }


        /// <summary>
        /// The whole file is read into a string and the stream closed before parsing starts.
        /// Sources are added one at a time, so an exception from a bad number, an unknown type name
        /// or malformed XML leaves the sources read so far already in the list.
        /// </summary>
        public static void FromMapSourcesXmlFile(this List<MapSource> mapSources, string path)
        {
            string xml;

            using (var reader = new StreamReader(FileX.OpenRead(path)))
            {
                xml = reader.ReadToEnd();
            }

            FromXmlString(mapSources, xml);
        }


        public static void FromXmlString(this List<MapSource> mapSources, string xml)
        {
            // Whitespace, comments and processing instructions are skipped, so the loops here do
            // not meet whitespace nodes between elements.
            var reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings() { IgnoreWhitespace = true, IgnoreComments = true, IgnoreProcessingInstructions = true });

            reader.Read();

            while (true)
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // Either element name is taken as a source. Each is parsed into a new
                        // MapSource and appended in document order.
                        case "MapService":
                        case "MapSource":
                            var mapSource = new MapSource();
                            ReadMapSource(mapSource, reader);
                            mapSources.Add(mapSource);
                            break;
                    }
                }

                // Either root name ends the list; a document with neither stops only at the end of
                // input.
                if (reader.NodeType == XmlNodeType.EndElement && (reader.Name == "MapServices" || reader.Name == "MapSources"))
                {
                    break;
                }

                if (reader.EOF)
                {
                    break;
                }
            }
        }


        /// <summary>
        /// ReadMapSource takes attributes from the current node, so the first Read must land on the
        /// source element itself. ToXmlString(MapSource) writes no declaration, so its output meets
        /// this. On a reused MapSource, Description, Extent and WebSiteUrl keep their old values
        /// unless the XML contains them.
        /// </summary>
        public static void FromXmlString(this MapSource mapSource, string xml)
        {
            var reader = XmlReader.Create(new StringReader(xml));

            reader.Read();

            ReadMapSource(mapSource, reader);
        }


        public static void ToMapSourcesXmlFile(this List<MapSource> mapSources)
        {
            ToMapSourcesXmlFile(mapSources, "./MapSources/MapSources.xml");
        }


        public static void ToMapSourcesXmlFile(this List<MapSource> mapSources, string path)
        {
            using (var writer = new StreamWriter(FileX.Create(path)))
            {
                writer.Write(ToXmlString(mapSources));
            }
        }


        /// <summary>
        /// Writes indented output with no XML declaration. The MapSources root is one of the end
        /// markers FromXmlString(List) stops at.
        /// </summary>
        public static string ToXmlString(this List<MapSource> mapSources)
        {
            var sb = new StringBuilder();
            var settings = new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = Encoding.UTF8, Indent = true };
            var writer = XmlWriter.Create(sb, settings);

            writer.WriteStartElement("MapSources");

            foreach (var mapSource in mapSources)
            {
                WriteMapSource(mapSource, writer);
            }

            writer.WriteEndElement();
            // Flush moves the writer's buffered output into sb; the writer is never disposed, so
            // without this the returned string could be incomplete.
            writer.Flush();

            return sb.ToString();
        }


        /// <summary>
        /// Writes one MapSource element, unindented and with no wrapping root, in the form
        /// FromXmlString(MapSource) reads back.
        /// </summary>
        public static string ToXmlString(this MapSource mapSource)
        {
            var sb = new StringBuilder();
            var settings = new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = Encoding.UTF8 };
            var writer = XmlWriter.Create(sb, settings);

            WriteMapSource(mapSource, writer);

            writer.Flush();

            return sb.ToString();
        }

        #endregion
        #region --> Private Methods <--

        /// <summary>
        /// Expects the reader on the source's start tag. The attributes are read first, before any
        /// Read moves off that tag. The method returns with the reader on the source's end tag, so
        /// the caller's next Read reaches the following sibling.
        /// </summary>
        private static void ReadMapSource(MapSource mapSource, XmlReader reader)
        {
            mapSource.Name       = reader.GetAttribute("name");
            // A missing or malformed guid becomes Guid.Empty, which WriteMapSource then leaves
            // out.
            mapSource.Guid       = System.Guid.TryParse(reader.GetAttribute("guid"), out var guid) ? guid : System.Guid.Empty;
            mapSource.Projection = reader.GetAttribute("projection") ?? "EPSG:3857";

            // A code with no matching entry falls back to the entry whose Code is
            // GeographicRegions.World.
            var regionCode = reader.GetAttribute("region") ?? GeographicRegions.World;
            var region     = App.Current.GeographicRegions.Where(r => r.Code == regionCode).FirstOrDefault();
            
            if (region != null)
            {
                mapSource.Region = region;
            }
            else
            {
                mapSource.Region = App.Current.GeographicRegions.Where(r => r.Code == GeographicRegions.World).FirstOrDefault();
            }

            // int.Parse throws on a non-numeric value. With both attributes absent, the range is 1
            // to 15.
            mapSource.MinZoom      = int.Parse(reader.GetAttribute("minzoom") ?? DEFAULT_MINZOOM);
            mapSource.MaxZoom      = int.Parse(reader.GetAttribute("maxzoom") ?? DEFAULT_MAXZOOM);
            // Zero marks "no default zoom": an absent attribute or "0" both leave DefaultZoom
            // null, and WriteMapSource writes the attribute only when it is not null.
            mapSource.DefaultZoom  = int.Parse(reader.GetAttribute("defaultzoom") ?? "0");

            if (mapSource.DefaultZoom == 0)
            {
                mapSource.DefaultZoom = null;
            }

            // Parsed without regard to case, so "tilewms" gives TileWMS, and an unknown name
            // throws. The value is used only for a range built from a source-level UrlTemplate.
            var typeName = reader.GetAttribute("type") ?? MapSourceType.XYZ.ToString();
            MapSourceType sourceType = (MapSourceType) Enum.Parse(typeof(MapSourceType), typeName, true);
            mapSource.MinVersion   = reader.GetAttribute("minversion");
            // Cleared before the children are read, so only a Start element sets them, even on a
            // reused MapSource.
            mapSource.DefaultLatitude  = null;
            mapSource.DefaultLongitude = null;

            // A self-closing source has no children and no end element to wait for.
            if (reader.IsEmptyElement)
            {
                return;
            }

            while (true)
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
                            // Expects four comma-separated numbers, parsed with the invariant
                            // culture (dot as decimal separator), in the order WriteMapSource
                            // writes them: XMin, YMin, XMax, YMax. Fewer than four parts throws.
                            var extent = reader.GetElementText().Split(',');
                            mapSource.Extent = new AnyMap.Common.Extent(Double.Parse(extent[0], CultureInfo.InvariantCulture), Double.Parse(extent[1], CultureInfo.InvariantCulture), Double.Parse(extent[2], CultureInfo.InvariantCulture), Double.Parse(extent[3], CultureInfo.InvariantCulture));
                            break;

                        case "Start":
                            // Latitude comes first, then longitude: "51.5,-0.12" gives
                            // DefaultLatitude 51.5 and DefaultLongitude -0.12.
                            var start = reader.GetElementText().Split(',');
                            mapSource.DefaultLatitude  = Double.Parse(start[0], CultureInfo.InvariantCulture);
                            mapSource.DefaultLongitude = Double.Parse(start[1], CultureInfo.InvariantCulture);
                            break;

                        case "UrlTemplate":
                            var template = reader.GetElementText();

                            // A source-level template is shorthand for a single range covering the
                            // source's MinZoom to MaxZoom with the source's type. It is added only
                            // while no range exists, and a later ZoomRanges element clears it, so
                            // a ZoomRanges element that holds ranges wins whichever comes first.
                            if (mapSource.ZoomRanges.Count == 0)
                            {
                                mapSource.ZoomRanges.Add(new MapZoomRange(mapSource) { MinZoom = mapSource.MinZoom, MaxZoom = mapSource.MaxZoom, SourceType = sourceType, UrlTemplate = template });
                            }
                            break;

                        case "Website":
                             mapSource.WebSiteUrl = reader.GetElementText();
                             break;

                        case "ZoomRanges":
                            // Drops any range built from a UrlTemplate; ReadMapZoomRanges then
                            // assigns a fresh list.
                            mapSource.ZoomRanges.Clear();
                            ReadMapZoomRanges(mapSource, reader);
                            break;

                        default:
                            // Unknown elements are skipped whole, so their children are not
                            // mistaken for known ones. The reader stops on their end tag, so the
                            // loop's Read does not pass over the next element.
                            if (!reader.IsEmptyElement)
                            {
                                reader.ReadSubtree().Close();
                            }
                            break;
                    }
                }

                // Either element name closes a source, matching the names FromXmlString accepts.
                if (reader.NodeType == XmlNodeType.EndElement && (reader.Name == "MapService" || reader.Name == "MapSource"))
                {
                    break;
                }

                if (reader.EOF)
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Reads only the attributes and does not move the reader. Any child elements are then
        /// skipped as unknown by the loop in ReadMapZoomRange.
        /// </summary>
        private static void ReadMapWmsService(WmsService service, XmlReader reader)
        {
            service.Version = reader.GetAttribute("version") ?? WmsService.DefaultVersion;
            service.Crs     = reader.GetAttribute("crs") ?? WmsService.DefaultCrs;
        }


        /// <summary>
        /// Uses the same attribute defaults as a MapSource. The loop ends only at
        /// &lt;/ZoomRange&gt; or at the end of input, so the element needs a separate end tag.
        /// WriteMapZoomRanges always writes a UrlTemplate child, so its output has one.
        /// </summary>
        private static void ReadMapZoomRange(MapZoomRange zoomRange, XmlReader reader)
        {
            zoomRange.MinZoom = int.Parse(reader.GetAttribute("minzoom") ?? DEFAULT_MINZOOM);
            zoomRange.MaxZoom = int.Parse(reader.GetAttribute("maxzoom") ?? DEFAULT_MAXZOOM);

            var typeName = reader.GetAttribute("type") ?? MapSourceType.XYZ.ToString();
            zoomRange.SourceType = (MapSourceType)Enum.Parse(typeof(MapSourceType), typeName, true);

            while (true)
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "WmsService":
                            // WMS settings apply only to ImageWMS and TileWMS ranges; for XYZ the
                            // element and its children are skipped whole. The type comes from the
                            // attribute, which is read before any child.
                            if (zoomRange.SourceType == MapSourceType.ImageWMS || zoomRange.SourceType == MapSourceType.TileWMS)
                            {
                                ReadMapWmsService(zoomRange.WmsService, reader); 
                            }
                            else
                            {
                                reader.ReadSubtree().Close();
                            }
                            break;

                        case "UrlTemplate":
                            zoomRange.UrlTemplate = reader.GetElementText();
                            break;

                        case "Referer":
                            zoomRange.Referer = reader.GetElementText();
                            break;

                        default:
                            if (!reader.IsEmptyElement)
                            {
                                reader.ReadSubtree().Close();
                            }
                            break;
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "ZoomRange")
                {
                    break;
                }

                if (reader.EOF)
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Starts a new list and adds each range, built with its parent source, before that range's
        /// content is read. The ZoomRanges element also needs an end tag; WriteMapSource writes it
        /// only when at least one range exists.
        /// </summary>
        private static void ReadMapZoomRanges(MapSource mapSource, XmlReader reader)
        {
            mapSource.ZoomRanges = new List<MapZoomRange>();

            while (true)
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element && reader.Name == "ZoomRange")
                {
                    var zoomRange = new MapZoomRange(mapSource);
                    mapSource.ZoomRanges.Add(zoomRange);
                    ReadMapZoomRange(zoomRange, reader);
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "ZoomRanges")
                {
                    break;
                }

                if (reader.EOF)
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Children are written in the order Extent, Website, Description, ZoomRanges, Start; the
        /// reader accepts them in any order. Ranges are always written in ZoomRanges form and never
        /// as a source-level UrlTemplate, so a file that uses that shorthand comes back in the
        /// longer form.
        /// </summary>
        private static void WriteMapSource(MapSource mapSource, XmlWriter writer)
        {
            writer.WriteStartElement("MapSource");
            writer.WriteAttributeString("name", mapSource.Name);

            // Guid, projection, region and defaultzoom are written only when they differ from what
            // ReadMapSource assumes when the attribute is absent.
            if (mapSource.Guid != System.Guid.Empty)
            {
                writer.WriteAttributeString("guid", mapSource.Guid.ToString());
            }

            if (mapSource.Projection != "EPSG:3857")
            {
                writer.WriteAttributeString("projection", mapSource.Projection);
            }

            if (mapSource.Region.Code != GeographicRegions.World)
            {
                writer.WriteAttributeString("region", mapSource.Region.Code);
            }

            // The source-level minzoom and maxzoom are left out only when they are zero.
            if (mapSource.MinZoom != 0)
            {
                writer.WriteAttributeString("minzoom", mapSource.MinZoom.ToString());
            }

            if (mapSource.MaxZoom != 0)
            {
                writer.WriteAttributeString("maxzoom", mapSource.MaxZoom.ToString());
            }

            if (mapSource.DefaultZoom != null)
            {
                writer.WriteAttributeString("defaultzoom", mapSource.DefaultZoom.ToString());
            }

            if (!String.IsNullOrEmpty(mapSource.MinVersion))
            {
                writer.WriteAttributeString("minversion", mapSource.MinVersion);
            }

            if (mapSource.Extent != null)
            {
                // The four values are joined with commas, matching the parser in ReadMapSource,
                // which reads them back with the invariant culture.
                writer.WriteElementString("Extent", mapSource.Extent.XMin.ToStringInvariant() + "," + mapSource.Extent.YMin.ToStringInvariant() + "," + mapSource.Extent.XMax.ToStringInvariant() + "," + mapSource.Extent.YMax.ToStringInvariant());
            }

            if (!String.IsNullOrEmpty(mapSource.WebSiteUrl))
            {
                writer.WriteElementString("Website", mapSource.WebSiteUrl);
            }

            if (!String.IsNullOrEmpty(mapSource.Description))
            {
                writer.WriteElementString("Description", mapSource.Description);
            }

            if (mapSource.ZoomRanges?.Count > 0)
            {
                WriteMapZoomRanges(mapSource.ZoomRanges, writer);
            }

            // Start is written only when both coordinates exist, as latitude then longitude.
            if (mapSource.DefaultLatitude != null && mapSource.DefaultLongitude != null)
            {
                writer.WriteElementString("Start", mapSource.DefaultLatitude.ToStringInvariant() + "," + mapSource.DefaultLongitude.ToStringInvariant());
            }

            writer.WriteEndElement();
        }


        /// <summary>
        /// Version and crs are left out when they equal the WmsService defaults, which
        /// ReadMapWmsService substitutes on read.
        /// </summary>
        private static void WriteMapWmsService(WmsService service, XmlWriter writer)
        {
            writer.WriteStartElement("WmsService");

            if (service.Version != WmsService.DefaultVersion)
            {
                writer.WriteAttributeString("version", service.Version);
            }

            if (service.Crs != WmsService.DefaultCrs)
            {
                writer.WriteAttributeString("crs", service.Crs);
            }

            writer.WriteEndElement();
        }


        private static void WriteMapZoomRanges(List<MapZoomRange> zoomRanges, XmlWriter writer)
        {
            writer.WriteStartElement("ZoomRanges");

            foreach (var zoomRange in zoomRanges)
            {
                writer.WriteStartElement("ZoomRange");
                // Unlike on the source element, every range carries both minzoom and maxzoom.
                writer.WriteAttributeString("minzoom", zoomRange.MinZoom.ToString());
                writer.WriteAttributeString("maxzoom", zoomRange.MaxZoom.ToString());

                if (zoomRange.SourceType != MapSourceType.XYZ)
                {
                    writer.WriteAttributeString("type", zoomRange.SourceType.ToString());
                }

                // A null WmsService does not compare equal to false, so it is skipped just as a
                // default one is.
                if (zoomRange.WmsService?.IsDefault == false)
                {
                    WriteMapWmsService(zoomRange.WmsService, writer);
                }

                // Written for every range, which gives each ZoomRange element a child and so a
                // separate end tag.
                writer.WriteElementString("UrlTemplate", zoomRange.UrlTemplate);

                if (!String.IsNullOrEmpty(zoomRange.Referer))
                {
                    writer.WriteElementString("Referer", zoomRange.Referer);
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        #endregion
    }
}
