/*
 * Reads a Garmin Training Center (TCX) document into the same GpxFile model used for GPX; there is
 * no writer here. Each Activity becomes a track, each Track element inside a Lap becomes a
 * segment, and each Trackpoint that has a Position becomes a point. It uses the same pull-parse
 * pattern as the GPX reader: each method starts on its element's start tag, reads until its own
 * end tag and passes named children down. Creator starts as a fixed name and is replaced by any
 * Creator Name found inside an activity.
 */
using System;
using System.Globalization;
using System.IO;
using Elverex.AnyMap.Common;
using Elverex.AnyMap.Common.IO;
using System.Xml;

namespace Elverex.AnyMap.IO
{
    public static class TcxFileXmlExtensions
    {
        private const string CREATOR_NAME = "Garmin TCX recorder";

        /// <summary>
        /// Same reader settings and declaration skip as the GPX reader, so ReadTcxFile starts on
        /// the root element.
        /// </summary>
        public static void FromTcxStream(this GpxFile gpxFile, Stream xmlStream, bool readSegments)
        {
            XmlReaderSettings settings = new XmlReaderSettings() { IgnoreWhitespace = true, IgnoreComments = true, IgnoreProcessingInstructions = true };
            XmlReader reader = XmlReader.Create(xmlStream, settings);
            reader.Read();

            if (reader.NodeType == XmlNodeType.XmlDeclaration)
            {
                reader.Read();
            }

            ReadTcxFile(gpxFile, reader, readSegments);
        }

        private static void ReadTcxFile(GpxFile gpxFile, XmlReader reader, bool readSegments)
        {
            // A root other than TrainingCenterDatabase leaves the GpxFile unchanged.
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "TrainingCenterDatabase")
            {
                // The fixed name is set first so that files without a Creator element still get
                // one. Each Creator Name found later overwrites it, so with several activities the
                // last named one wins.
                gpxFile.Creator = TcxFileXmlExtensions.CREATOR_NAME;
                do
                {
                    reader.Read();

                    // Only Activities is read; other children of the root are stepped through
                    // without effect.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Activities")
                    {
                        ReadTcxActivities(gpxFile, reader);
                    }

                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "TrainingCenterDatabase")
                    {
                        break;
                    }

                } while (!reader.EOF);
            }
        }

        private static void ReadTcxActivities(GpxFile gpxFile, XmlReader reader)
        {
            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Activity")
                {
                    // Every Activity becomes its own track, which is added before it is filled.
                    GpxTrack track = new GpxTrack();
                    gpxFile.Tracks.Add(track);
                    ReadTcxActivity(gpxFile, track, reader);
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Activities")
                {
                    break;
                }

            } while (!reader.EOF);
        }

        private static void ReadTcxActivity(GpxFile gpxFile, GpxTrack track, XmlReader reader)
        {
            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // Creator sits inside each Activity, so the file-level Creator is set from
                        // activity data.
                        case "Creator":
                            ReadTcxCreator(gpxFile, reader);
                            break;

                        case "Lap":
                            // All laps of an activity feed the same track, each lap adding its
                            // Track elements as segments. An activity with two laps of one Track
                            // each gives one track with two segments.
                            ReadTcxLap(track, reader);
                            break;
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Activity")
                {
                    break;
                }

            } while (!reader.EOF);
        }

        private static void ReadTcxCreator(GpxFile gpxFile, XmlReader reader)
        {
            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Name")
                {
                    gpxFile.Creator = reader.GetElementText();
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Creator")
                {
                    break;
                }

            } while (!reader.EOF);
        }

        private static void ReadTcxLap(GpxTrack track, XmlReader reader)
        {
            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Track")
                {
                    GpxTrackSegment segment = new GpxTrackSegment();
                    track.Segments.Add(segment);
                    ReadTcxTrack(segment, reader);
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Lap")
                {
                    break;
                }

            } while (!reader.EOF);
        }

        private static void ReadTcxTrack(GpxTrackSegment segment, XmlReader reader)
        {
            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Trackpoint")
                {
                    GpxWaypoint point = new GpxWaypoint();
                    // Trackpoints without a Position element are dropped, along with their
                    // elevation and time, so segments hold only located points.
                    if (ReadTcxTrackpoint(point, reader))
                    { 
                        segment.Points.Add(point);
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Track")
                {
                    break;
                }

            } while (!reader.EOF);
        }

        /// <summary>
        /// Returns true only when a Position child was seen, even one lacking latitude or
        /// longitude. An empty &lt;Trackpoint/&gt; returns false at once and leaves the reader on
        /// it.
        /// </summary>
        private static bool ReadTcxTrackpoint(GpxWaypoint point, XmlReader reader)
        {
            bool readPosition = false;

            if (!reader.IsEmptyElement)
            {
                do
                {
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "AltitudeMeters":
                                point.Elevation = double.Parse(reader.GetElementText(), CultureInfo.InvariantCulture);
                                break;

                            case "Position":
                                ReadTcxTrackpointPosition(point, reader);
                                readPosition = true;
                                break;

                            case "Time":
                                // As in the GPX reader, a time ending in Z comes back converted to
                                // local time.
                                point.Time = DateTime.Parse(reader.GetElementText(), CultureInfo.InvariantCulture);
                                break;
                        }
                    }

                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Trackpoint")
                    {
                        break;
                    }

                } while (!reader.EOF);
            }

            return readPosition;
        }

        private static void ReadTcxTrackpointPosition(GpxWaypoint point, XmlReader reader)
        {
            // Both values start at 0, so a Position missing one of them still yields a coordinate.
            // A Position with only LatitudeDegrees 51.5 gives X 0, Y 51.5, and an empty
            // <Position/> gives 0, 0.
            double northing, easting;
            northing = easting = 0;
            if (!reader.IsEmptyElement)
            {
                do
                {
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "LatitudeDegrees":
                                northing = double.Parse(reader.GetElementText(), CultureInfo.InvariantCulture);
                                break;

                            case "LongitudeDegrees":
                                easting = double.Parse(reader.GetElementText(), CultureInfo.InvariantCulture);
                                break;
                        }
                    }

                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Position")
                    {
                        break;
                    }

                } while (!reader.EOF);
            }

            // Easting goes first, the same Coordinate order the GPX reader uses.
            point.Coordinate = new Coordinate(easting, northing);
        }
    }
}
