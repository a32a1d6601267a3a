/*
 * Reads a GPX document from a stream into a GpxFile and writes a GpxFile back out as GPX 1.1.
 * Reading is a pull parse. Each Read method is entered with the reader on its element's start tag,
 * calls Read until it meets its own end tag, and hands named children down the chain gpx, then
 * rte, trk or wpt, then trkseg, then the point. Because each method returns with the reader on its
 * end tag, the caller's next Read moves on to the following sibling. Writing walks the same object
 * tree in the same nesting, one Write method per element.
 */
using System;
using System.Globalization;
using System.IO;
using Elverex.AnyMap.Common;
using Elverex.AnyMap.Common.IO;
using System.Xml;

namespace Elverex.AnyMap.IO
{
    public static class GpxFileXmlExtensions
    {
        /// <summary>
        /// The settings drop whitespace, comments and processing instructions, so each Read lands
        /// on an element, a text node or an end tag, and the name-matching loops below see only
        /// meaningful nodes.
        /// </summary>
        public static void FromGpxStream(this GpxFile gpxFile, Stream xmlStream, bool readSegments)
        {
            XmlReaderSettings settings = new XmlReaderSettings() { IgnoreWhitespace = true, IgnoreComments = true, IgnoreProcessingInstructions = true };
            XmlReader reader = XmlReader.Create(xmlStream, settings);
            // The first Read moves onto the first node. When that node is the XML declaration, a
            // second Read moves onto the root. ReadGpxFile must find the root as the current node,
            // or it reads nothing.
            reader.Read();

            if (reader.NodeType == XmlNodeType.XmlDeclaration)
            {
                reader.Read();
            }

            ReadGpxFile(gpxFile, reader, readSegments);
        }
        
        /// <summary>
        /// Writes the whole document as indented UTF-8. XmlWriter buffers its output, so the Flush
        /// is what pushes the finished document into the stream, which this method does not close.
        /// </summary>
        public static void ToGpxStream(this GpxFile gpxFile, Stream xmlStream)
        {
            XmlWriterSettings settings = new XmlWriterSettings() { Encoding = System.Text.Encoding.UTF8, Indent = true };
            XmlWriter writer = XmlWriter.Create(xmlStream, settings);
            WriteGpxFile(gpxFile, writer);
            writer.Flush();
        }

        #region FromGpxStream private members

        // The root element <gpx> containing routes, tracks and waypoints
        private static void ReadGpxFile(GpxFile gpxFile, XmlReader reader, bool readSegments)
        {
            // A root other than gpx, or a stream with no element first, leaves the GpxFile
            // unchanged without raising an error.
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "gpx")
            {
                // GetAttribute returns null when creator is absent, so Creator becomes null rather
                // than keeping an earlier value.
                gpxFile.Creator = reader.GetAttribute("creator");
                do
                {
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element)
                    { 
                        switch (reader.Name)
                        {
                            case "rte":
                                // Each item is added to its collection before it is filled, so if
                                // parsing throws partway, the partly read route, track or waypoint
                                // is already in the file.
                                GpxRoute route = new GpxRoute();
                                gpxFile.Routes.Add(route);
                                ReadGpxRoute(route, reader);
                                break;

                            case "trk":
                                GpxTrack track = new GpxTrack();
                                gpxFile.Tracks.Add(track);
                                ReadGpxTrack(track, reader, readSegments);
                                break;

                            case "wpt":
                                GpxWaypoint waypoint = new GpxWaypoint();
                                gpxFile.Waypoints.Add(waypoint);
                                ReadGpxWaypoint(waypoint, reader, "wpt");
                                break;

                        }
                    }

                    // The child readers return on their own end tags, so this test also sees
                    // </rte>, </trk> and </wpt> and passes over them; only </gpx> ends the loop.
                    // Other elements and their children are stepped through node by node without
                    // effect.
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "gpx")
                    {
                        break;
                    }

                } while (!reader.EOF);
            }     
        }

        // The route element <rte> contains data for one route
        private static void ReadGpxRoute(GpxRoute route, XmlReader reader)
        {
            // A self-closing <rte/> has no end element to wait for.
            if (reader.IsEmptyElement)
                return;

            // The first Read steps off the <rte> start tag. Only name and rtept children are kept,
            // and anything else inside the route is stepped over.
            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "name":
                            route.Name = reader.GetElementText();
                            break;

                        case "rtept":
                            GpxWaypoint point = new GpxWaypoint();
                            route.Points.Add(point);
                            // In this case reader.Name is always rtept, so the waypoint reader
                            // waits for </rtept>.
                            ReadGpxWaypoint(point, reader, reader.Name);
                            break;
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "rte")
                {
                    break;
                }

            } while (!reader.EOF);
        }

        // The track element <trk> contains one or more segments
        private static void ReadGpxTrack(GpxTrack track, XmlReader reader, bool readSegments)
        {
            // A self-closing <trk/> has no end element to wait for.
            if (reader.IsEmptyElement)
                return;

            // Only desc, name and trkseg children are used. The segment reader leaves the reader
            // on </trkseg>, so the next Read continues with the following sibling.
            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "desc":
                            track.Description = reader.GetElementText();
                            break;

                        case "name":
                            track.Name = reader.GetElementText();
                            break;

                        case "trkseg":
                            // With readSegments false, the track still gets its name and
                            // description but no segments, so none of its points are loaded.
                            if (readSegments)
                            {
                                GpxTrackSegment segment = new GpxTrackSegment();
                                track.Segments.Add(segment);
                                ReadGpxTrackSegment(segment, reader);
                            }
                            else
                            {
                                // The segment is passed over whole, and the reader stops on its end
                                // tag, so the loop's Read does not pass over what follows.
                                reader.ReadSubtree().Close();
                            }
                            break;
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "trk")
                {
                    break;
                }

            } while (!reader.EOF);
        }

        // The track segment element <trkseg> contains the track points
        private static void ReadGpxTrackSegment(GpxTrackSegment segment, XmlReader reader)
        {
            // A self-closing <trkseg/> has no end element to wait for.
            if (reader.IsEmptyElement)
                return;

            // Only trkpt children are used. Any other element inside the segment is stepped
            // through node by node.
            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "trkpt":
                            GpxWaypoint point = new GpxWaypoint();
                            segment.Points.Add(point);
                            ReadGpxWaypoint(point, reader, "trkpt");
                            break;
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "trkseg")
                {
                    break;
                }

            } while (!reader.EOF);
        }

        /// <summary>
        /// Shared by wpt, rtept and trkpt, which differ only in their element name, so the end tag
        /// to stop at is passed in. Both lat and lon must be present and numeric: a missing
        /// attribute gives null to double.Parse, which throws.
        /// </summary>
        private static void ReadGpxWaypoint(GpxWaypoint point, XmlReader reader, string elementName)
        { 
            //parse gps point
            double northing = double.Parse(reader.GetAttribute("lat"), CultureInfo.InvariantCulture);
            // The invariant culture makes '.' the decimal mark whatever the device locale.
            // Coordinate takes easting first, so lat="51.5" lon="-0.12" becomes X -0.12, Y 51.5.
            double easting = double.Parse(reader.GetAttribute("lon"), CultureInfo.InvariantCulture);
            point.Coordinate = new Coordinate(easting, northing);

            // A self-closing point has neither children nor an end tag, so the loop is skipped.
            // The reader stays on the point's own element, and the caller's next Read moves past
            // it.
            if (!reader.IsEmptyElement)
            { 
                do
                {
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        { 
                            case "desc":
                                point.Description = reader.GetElementText();
                                break;

                            case "ele":
                                point.Elevation = double.Parse(reader.GetElementText(), CultureInfo.InvariantCulture);
                                break;

                            case "name":
                                point.Name = reader.GetElementText();
                                break;

                            case "time":
                                // DateTime.Parse with default styles converts a time ending in Z
                                // to local time. The writer converts back with ToUniversalTime, so
                                // a time that is read and then written keeps its instant.
                                point.Time = DateTime.Parse(reader.GetElementText(), CultureInfo.InvariantCulture);
                                break;
                        }
                    }

                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName)
                    {
                        break;
                    }

                } while (!reader.EOF);
            }
        }

        #endregion

        #region ToGpxStream private members

        /// <summary>
        /// Child order follows the GPX 1.1 schema, where every wpt comes before any rte, and every
        /// rte before any trk.
        /// </summary>
        private static void WriteGpxFile(GpxFile gpxFile, XmlWriter writer)
        {
            writer.WriteStartElement("gpx", "http://www.topografix.com/GPX/1/1");
            writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
            writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            // The xsi prefix is given here without a namespace, so it is resolved from the
            // declaration just above, which must stay before this call.
            writer.WriteAttributeString("xsi", "schemaLocation", null, "http://www.topografix.com/GPX/1/1 http://www.topografix.com/GPX/1/1/gpx.xsd");
            writer.WriteAttributeString("version",  "1.1");
            // Creator is left out when it is null or empty, and such a file reads back with
            // Creator null.
            if (!string.IsNullOrEmpty(gpxFile.Creator))
            {
                writer.WriteAttributeString("creator", gpxFile.Creator);
            }

            //write points, then routes and then tracks
            foreach (GpxWaypoint point in gpxFile.Waypoints)
            {
                WriteGpxWaypoint(point, writer, "wpt");
            }

            foreach (GpxRoute route in gpxFile.Routes)
            {
                WriteGpxRoute(route, writer);
            }

            foreach (GpxTrack track in gpxFile.Tracks)
            {
                WriteGpxTrack(track, writer);
            }
            
            writer.WriteEndElement();
        }

        private static void WriteGpxRoute(GpxRoute route, XmlWriter writer)
        {
            // A route with no name and no points comes out as a self-closing element, which
            // ReadGpxRoute accepts through its IsEmptyElement check.
            writer.WriteStartElement("rte");

            if (!string.IsNullOrEmpty(route.Name))
            {
                writer.WriteElementString("name", route.Name);
            }

            foreach (GpxWaypoint point in route.Points)
            {
                WriteGpxWaypoint(point, writer, "rtept");
            }

            writer.WriteEndElement();
        }

        private static void WriteGpxTrack(GpxTrack track, XmlWriter writer)
        {
            // Name is written before desc, the order the GPX track type requires.
            writer.WriteStartElement("trk");

            if (!string.IsNullOrEmpty(track.Name))
            {
                writer.WriteElementString("name", track.Name);
            }

            if (!string.IsNullOrEmpty(track.Description))
            {
                writer.WriteElementString("desc", track.Description);
            }

            foreach (GpxTrackSegment segment in track.Segments)
            {
                WriteGpxTrackSegment(segment, writer);
            }
                        
            writer.WriteEndElement();
        }

        private static void WriteGpxTrackSegment(GpxTrackSegment segment, XmlWriter writer)
        {
            // Points inside a segment are written as trkpt, the only name ReadGpxTrackSegment
            // collects.
            writer.WriteStartElement("trkseg");

            foreach (GpxWaypoint point in segment.Points)
            { 
                WriteGpxWaypoint(point, writer, "trkpt");
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Child order ele, time, name, desc follows the GPX waypoint sequence, and unset values
        /// are skipped: a null Elevation or an empty Name or Description. lat comes from
        /// Coordinate.Y and lon from Coordinate.X, the reverse of the constructor order used when
        /// reading.
        /// </summary>
        private static void WriteGpxWaypoint(GpxWaypoint point, XmlWriter writer, string elementName)
        {
            writer.WriteStartElement(elementName);
            writer.WriteAttributeString("lat", point.Coordinate.Y.ToStringInvariant());
            writer.WriteAttributeString("lon", point.Coordinate.X.ToStringInvariant());
            if (point.Elevation.HasValue)
            {
                writer.WriteElementString("ele", point.Elevation.Value.ToStringInvariant());
            }

            // default(DateTime) marks an unset time, so a point whose time is exactly that value
            // is written without one.
            if (point.Time != default(DateTime))
            { 
                // The "u" format gives yyyy-MM-dd HH:mm:ssZ without converting to UTC, so the
                // (local) time is converted first. Replacing the space gives
                // yyyy-MM-ddTHH:mm:ssZ. Fractional seconds are dropped.
                writer.WriteElementString("time", point.Time.ToUniversalTime().ToString("u").Replace(" ", "T"));
            }

            if (!string.IsNullOrEmpty(point.Name))
            {
                writer.WriteElementString("name", point.Name);
            }

            if (!string.IsNullOrEmpty(point.Description))
            {
                writer.WriteElementString("desc", point.Description);
            }

            writer.WriteEndElement();
        }

        #endregion
    }
}
