using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Xamarin.Forms;
using Elverex.AnyMap;

namespace Elverex.AnyMap.IO
{
    /// <summary>
    /// Hand-written GPX reader and writer working on a forward-only XmlReader and XmlWriter.
    /// </summary>
    public static class GpxFileXmlExtensions
    {
        public static void FromGpxStream(this GpxFile gpxFile, Stream xmlStream, bool readSegments)
        {
            // Whitespace is ignored so that each Read lands on an element or end element and the
            // name checks in the loops below still match.
            var xmlReaderSettings = new XmlReaderSettings() { IgnoreComments = true, IgnoreProcessingInstructions = true, IgnoreWhitespace = true };
            XmlReader reader = XmlReader.Create(xmlStream, xmlReaderSettings);

            // After this, the reader sits on the root element, which ReadGpxFile expects; a root
            // other than gpx leaves gpxFile unchanged.
            reader.Read(); // Read the XML declaration
            if (reader.NodeType == XmlNodeType.XmlDeclaration)
                reader.Read();

            ReadGpxFile(gpxFile, reader, readSegments);
        }

        public static void ToGpxStream(this GpxFile gpxFile, Stream xmlStream)
        {
            var xmlWriterSettings = new XmlWriterSettings() { Encoding = System.Text.Encoding.UTF8, Indent = true };
            XmlWriter writer = XmlWriter.Create(xmlStream, xmlWriterSettings);

            WriteGpxFile(gpxFile, writer);

            writer.Flush();
        }

        #region FromGpxStream private members

        // The root element <gpx> containing routes, tracks and waypoints
        private static void ReadGpxFile(GpxFile gpxFile, XmlReader reader, bool readSegments)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "gpx")
            {
                gpxFile.Creator = reader.GetAttribute("creator");

                do
                {
                    reader.Read();
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "rte":
                                GpxRoute route;
                                gpxFile.Routes.Add(route = new GpxRoute());
                                ReadGpxRoute(route, reader);
                                break;
                            case "trk":
                                GpxTrack track;
                                gpxFile.Tracks.Add(track = new GpxTrack());
                                ReadGpxTrack(track, reader, readSegments);
                                break;
                            case "wpt":
                                GpxWaypoint waypoint;
                                gpxFile.Waypoints.Add(waypoint = new GpxWaypoint());
                                ReadGpxWaypoint(waypoint, reader, "wpt");
                                break;
                        }
                    }

                    // Each nested reader stops on its own end element, so the loop keeps reading
                    // until the closing gpx tag or end of stream.
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "gpx")
                        break;
                }
                while (!reader.EOF);
            }
        }

        // The route element <rte> contains data for one route
        private static void ReadGpxRoute(GpxRoute route, XmlReader reader)
        {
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
                            GpxWaypoint waypoint;
                            route.Points.Add(waypoint = new GpxWaypoint());
                            ReadGpxWaypoint(waypoint, reader, "rtept");
                            break;
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "rte")
                    break;
            }
            while (!reader.EOF);
        }

        // The track element <trk> contains one or more segments
        private static void ReadGpxTrack(GpxTrack track, XmlReader reader, bool readSegments)
        {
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
                            // With readSegments false the track's points are skipped, leaving only
                            // names and descriptions, and Skip moves the reader past the whole
                            // trkseg.
                            if (readSegments)
                            {
                                GpxTrackSegment segment;
                                track.Segments.Add(segment = new GpxTrackSegment());
                                ReadGpxTrackSegment(segment, reader);
                            }
                            else
                                reader.Skip();
                            break;
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "trk")
                    break;
            }
            while (!reader.EOF);
        }

        private static void ReadGpxTrackSegment(GpxTrackSegment segment, XmlReader reader)
        {
            do
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "trkpt":
                            GpxWaypoint waypoint;
                            segment.Points.Add(waypoint = new GpxWaypoint());
                            ReadGpxWaypoint(waypoint, reader, "trkpt");
                            break;
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "trkseg")
                    break;
            }
            while (!reader.EOF);
        }

        private static void ReadGpxWaypoint(GpxWaypoint point, XmlReader reader, string elementName)
        {
            // lat and lon are required; a missing attribute makes Parse throw, and a missing or
            // malformed ele or time value throws the same way.
            var lat = double.Parse(reader.GetAttribute("lat"), CultureInfo.InvariantCulture);
            var lon = double.Parse(reader.GetAttribute("lon"), CultureInfo.InvariantCulture);

            // Coordinate takes longitude first, so X is longitude and Y is latitude, as the writer
            // assumes.
            point.Coordinate = new Coordinate(lon, lat);

            // A self-closing point has no end element, so reading on would consume the siblings
            // that follow it.
            if (!reader.IsEmptyElement)
            {
                do
                {
                    reader.Read();
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "desc": point.Description = reader.GetElementText(); break;
                            case "ele": point.Elevation = double.Parse(reader.GetElementText(), CultureInfo.InvariantCulture); break;
                            case "name": point.Name = reader.GetElementText(); break;
                            case "time": point.Time = DateTime.Parse(reader.GetElementText(), CultureInfo.InvariantCulture); break;
                        }
                    }
                    // elementName tells the loop which closing tag ends this point, since the same
                    // method reads wpt, rtept and trkpt.
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName)
                        break;
                }
                while (!reader.EOF);
            }
        }

        #endregion

        #region ToGpxStream private members

        /// <summary>
        /// Waypoints are written before tracks, and the GPX 1.1 schema requires that order. Routes
        /// in gpxFile.Routes are not written out.
        /// </summary>
        private static void WriteGpxFile(GpxFile gpxFile, XmlWriter writer)
        {
            writer.WriteStartElement("gpx", "http://www.topografix.com/GPX/1/1");
            // Both namespace prefixes are declared here, so xsi can be used for schemaLocation on
            // the next lines.
            writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
            writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            writer.WriteAttributeString("xsi", "schemaLocation", null, "http://www.topografix.com/GPX/1/1 http://www.topografix.com/GPX/1/1/gpx.xsd");

            writer.WriteAttributeString("version", "1.1");

            if (!string.IsNullOrEmpty(gpxFile.Creator))
                writer.WriteAttributeString("creator", gpxFile.Creator);

            foreach (var waypoint in gpxFile.Waypoints)
                WriteGpxWaypoint(waypoint, writer, "wpt");

            foreach (var track in gpxFile.Tracks)
                WriteGpxTrack(track, writer);

            writer.WriteEndElement();
        }

        private static void WriteGpxTrack(GpxTrack track, XmlWriter writer)
        {
            writer.WriteStartElement("trk");
            if (!string.IsNullOrEmpty(track.Name))
                writer.WriteElementString("name", track.Name);
            if (!string.IsNullOrEmpty(track.Description))
                writer.WriteElementString("desc", track.Description);

            foreach (var segment in track.Segments)
                WriteGpxTrackSegment(segment, writer);
            writer.WriteEndElement();
        }

        private static void WriteGpxTrackSegment(GpxTrackSegment segment, XmlWriter writer)
        {
            writer.WriteStartElement("trkseg");
            foreach (var point in segment.Points)
                WriteGpxWaypoint(point, writer, "trkpt");
            writer.WriteEndElement();
        }

        private static void WriteGpxWaypoint(GpxWaypoint point, XmlWriter writer, string elementName)
        {
            writer.WriteStartElement(elementName);
            writer.WriteAttributeString("lat", point.Coordinate.Y.ToStringInvariant());
            writer.WriteAttributeString("lon", point.Coordinate.X.ToStringInvariant());

            if (point.Elevation.HasValue)
                writer.WriteElementString("ele", point.Elevation.Value.ToStringInvariant());

            // A default DateTime counts as no time, so it is never written.
            if (point.Time != default(DateTime))
                writer.WriteElementString("time", point.Time.ToString("u").Replace(" ", "T"));
            if (!string.IsNullOrEmpty(point.Name))
                writer.WriteElementString("name", point.Name);
            if (!string.IsNullOrEmpty(point.Description))
                writer.WriteElementString("desc", point.Description);
            writer.WriteEndElement();
        }

        #endregion
    }
}
