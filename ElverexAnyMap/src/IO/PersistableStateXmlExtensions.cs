/*
 * Saves and restores application state as a small XML document. Its State root holds a Features
 * element (run-once flags, the day the trial-ended dialog was last shown, a GPX path) and a Map
 * element (name, offline flag, optional Extent). The file methods read or write ./AppState.xml
 * through FileX and hand off to the string methods, so both paths share one format. The writer
 * leaves out optional attributes that are unset, and the reader treats absent ones as unset.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Elverex.AnyMap.Common;
using Elverex.AnyMap.Common.IO;
using System.Xml;

namespace Elverex.AnyMap.IO
{
    public static class PersistableStateXmlExtensions
    {
        /// <summary>
        /// The whole file is read into a string first, so it is closed before parsing starts.
        /// </summary>
        public static void FromAppStateXmlFile(this PersistableState state)
        {
            string xml;
            using (StreamReader reader = new StreamReader(FileX.OpenRead("./AppState.xml")))
            {
                xml = reader.ReadToEnd();
            }

            FromXmlString(state, xml);
        }

        public static void FromXmlString(this PersistableState state, string xml)
        {
            XmlReaderSettings settings = new XmlReaderSettings() { IgnoreWhitespace = true, IgnoreComments = true, IgnoreProcessingInstructions = true };
            XmlReader reader = XmlReader.Create(new StringReader(xml), settings);
            // The writer omits the declaration, so this Read normally lands on <State> and the
            // loop's first Read moves to Features. If a declaration is present, this Read lands on
            // it instead, and the loop then steps onto <State>, which the switch passes over.
            reader.Read();

            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "Features":
                            // runonce is required, because int.Parse throws when the attribute is
                            // missing. The number is cast straight to RunOnceFlags, so a value
                            // written as 3 comes back as the same bits.
                            state.RunOnce = (RunOnceFlags)int.Parse(reader.GetAttribute("runonce"));
                            string tedLastShown = reader.GetAttribute("tedLastShown");
                            if (tedLastShown != null)
                            {
                                // Only year, month and day are stored, so the value reads back at
                                // midnight whatever time of day it was written with.
                                state.TrialEndedDialogLastShown = DateTime.ParseExact(tedLastShown, @"yyyyMMdd", null);
                            }
                            // An absent gpxPath gives null. Since the writer omits an empty path,
                            // an empty GpxPath reads back as null.
                            state.GpxPath = reader.GetAttribute("gpxPath");
                            break;

                        case "Map":
                            state.CurrentMapName = reader.GetAttribute("name");
                            // Only the exact string "true" counts. An absent attribute means
                            // false, matching the writer, which omits the attribute when false.
                            // isOffline is written only when true, so an absent attribute reads
                            // back as false.
                            state.CurrentMapIsOffline = reader.GetAttribute("isOffline") == "true";
                            // Read moves to the node after <Map>, so Extent is found only when it
                            // is the first child, which is where WriteExtent puts it.
                            // ReadMapExtent reads only attributes, leaving the reader on <Extent>
                            // for the loop's next Read.
                            reader.Read();

                            if (reader.NodeType == XmlNodeType.Element && reader.Name == "Extent")
                            {
                                MapExtent extent = new MapExtent();
                                state.CurrentMapExtent = extent;
                                ReadMapExtent(extent, reader);
                            }
                            break;
                    }
                }
                
                // This check runs on the node where the Map case stopped. When Map has no Extent,
                // that Read may already be on </State>, and the loop still ends here.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "State")
                {
                    break;
                }

            } while (!reader.EOF);
        }

        /// <summary>
        /// The document is built as a string first and then written in one call, and the
        /// StreamWriter sets the file's encoding.
        /// </summary>
        public static void ToAppStateXmlFile(this PersistableState state)
        { 
            using (StreamWriter writer = new StreamWriter(FileX.Create("./AppState.xml")))
            {
                writer.Write(state.ToXmlString());
            }
        }

        public static string ToXmlString(this PersistableState state)
        {
            StringBuilder sb = new StringBuilder();
            // Output goes to a StringBuilder, so the bytes on disk depend on whoever writes the
            // string out, not on the Encoding set here.
            XmlWriterSettings settings = new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = System.Text.Encoding.UTF8, Indent = true };
            XmlWriter writer = XmlWriter.Create(sb, settings);
            writer.WriteStartElement("State");
            writer.WriteStartElement("Features");
            writer.WriteAttributeString("runonce", ((int)state.RunOnce).ToString());
            if (state.TrialEndedDialogLastShown.HasValue)
            {
                writer.WriteAttributeString("tedLastShown", state.TrialEndedDialogLastShown.Value.ToString(@"yyyyMMdd"));
            }

            if (!string.IsNullOrEmpty(state.GpxPath))
            {
                writer.WriteAttributeString("gpxPath", state.GpxPath);
            }
            writer.WriteEndElement();
            writer.WriteStartElement("Map");
            // name is always written. A null CurrentMapName becomes an empty attribute, which
            // reads back as an empty string rather than null.
            writer.WriteAttributeString("name", state.CurrentMapName);
            if (state.CurrentMapIsOffline)
            {
                writer.WriteAttributeString("isOffline", "true");
            }
            if (state.CurrentMapExtent != null)
            { 
                WriteExtent(state.CurrentMapExtent, writer);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();

            // Flush moves buffered output into the StringBuilder; without it, ToString could
            // return a truncated document.
            writer.Flush();
            
            return sb.ToString();
        }
        
        #region AppStateXML private members

        private static void ReadMapExtent(MapExtent extent, XmlReader reader)
        {
            // centre holds X and then Y, separated by a comma. Parsing with the invariant culture,
            // where '.' is the decimal mark, keeps the comma free to act as the separator, so
            // "12.5,-3.25" gives X 12.5 and Y -3.25. A missing centre throws at the Split call.
            string[] centre = reader.GetAttribute("centre").Split(',');
            extent.Centre = new Coordinate(double.Parse(centre[0], CultureInfo.InvariantCulture), double.Parse(centre[1], CultureInfo.InvariantCulture));
            extent.Resolution = double.Parse(reader.GetAttribute("resolution"), CultureInfo.InvariantCulture);
            // resolution is required, while a file without zoom loads with zoom 0.
            // Older files may have no zoom attribute, and then zoom is read as 0.
            extent.Zoom = double.Parse(reader.GetAttribute("zoom") ?? "0", CultureInfo.InvariantCulture);
        }

        private static void WriteExtent(MapExtent extent, XmlWriter writer)
        {
            writer.WriteStartElement("Extent");
            // The X, Y order matches ReadMapExtent. Zoom is always written, so only files that
            // lack it fall back to 0 when read.
            writer.WriteAttributeString("centre", extent.Centre.X.ToStringInvariant() + "," + extent.Centre.Y.ToStringInvariant());
            writer.WriteAttributeString("resolution", extent.Resolution.ToStringInvariant() ?? "");
            writer.WriteAttributeString("zoom", extent.Zoom.ToStringInvariant() ?? "");
            writer.WriteEndElement();
        }

        #endregion
    }
}
