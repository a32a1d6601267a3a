using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Elverex.AnyMap;

namespace Elverex.AnyMap.IO
{
    public static class PersistableStateXmlExtensions
    {
        public static void FromAppStateXmlFile(this PersistableState state)
        {
            string xmlString;
            // The file is read from the current folder through the File facade, so the path is
            // resolved by the platform file service.
            using (var reader = new StreamReader(File.OpenRead(string.Format("{0}/AppState.xml", "."))))
            {
                xmlString = reader.ReadToEnd();
            }

            FromXmlString(state, xmlString);
        }

        public static void FromXmlString(this PersistableState state, string xml)
        {
            var xmlReaderSettings = new XmlReaderSettings() { IgnoreComments = true, IgnoreProcessingInstructions = true, IgnoreWhitespace = true };
            var reader = XmlReader.Create(new StringReader(xml), xmlReaderSettings);
            // The first Read moves onto the State root, and the loop's Read then moves to its
            // first child.
            reader.Read();

            do
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "Features":
                            // runonce is required and is parsed with the current culture, matching
                            // the plain ToString used when writing.
                            state.RunOnce = (RunOnceFlags)int.Parse(reader.GetAttribute("runonce"));

                            string dateString;

                            if ((dateString = reader.GetAttribute("tedLastShown")) != null) // We are checking for null, because tedLastShown may be absent
                                state.TrialEndedDialogLastShown = DateTime.ParseExact(dateString, "yyyyMMdd", null);

                            state.GpxPath = reader.GetAttribute("gpxPath");
                            break;
                        case "Map":
                            state.CurrentMapName = reader.GetAttribute("name");
                            // isOffline is written only when true, so an absent attribute reads
                            // back as false.
                            state.CurrentMapIsOffline = reader.GetAttribute("isOffline") == "true";

                            // Extent must be Map's first child. Any other first child leaves
                            // CurrentMapExtent as it was.
                            reader.Read(); // Read one of Map's elements
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == "Extent")
                                ReadMapExtent(state.CurrentMapExtent = new MapExtent(), reader);
                            break;
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "State")
                    break;
            }
            while (!reader.EOF);
        }

        public static void ToAppStateXmlFile(this PersistableState state)
        {
            using (var writer = new StreamWriter(File.Create(string.Format("{0}/AppState.xml", "."))))
            {
                writer.Write(ToXmlString(state));
            }
        }

        public static string ToXmlString(this PersistableState state)
        {
            var xml = new System.Text.StringBuilder();
            var xmlWriterSettings = new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = System.Text.Encoding.UTF8, Indent = true };
            var xmlWriter = XmlWriter.Create(xml, xmlWriterSettings);

            xmlWriter.WriteStartElement("State");

            xmlWriter.WriteStartElement("Features");
            xmlWriter.WriteAttributeString("runonce", ((int)state.RunOnce).ToString());

            if (state.TrialEndedDialogLastShown.HasValue)
                xmlWriter.WriteAttributeString("tedLastShown", state.TrialEndedDialogLastShown.Value.ToString("yyyyMMdd"));

            if (!string.IsNullOrEmpty(state.GpxPath))
                xmlWriter.WriteAttributeString("gpxPath", state.GpxPath);

            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Map");
            xmlWriter.WriteAttributeString("name", state.CurrentMapName);
            if (state.CurrentMapIsOffline)
                xmlWriter.WriteAttributeString("isOffline", "true");
            if (state.CurrentMapExtent != null)
                WriteExtent(state.CurrentMapExtent, xmlWriter);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();

            xmlWriter.Flush();

            return xml.ToString();
        }

        #region AppStateXML private members

        private static void ReadMapExtent(MapExtent extent, XmlReader reader)
        {
            var centre = reader.GetAttribute("centre").Split(',');
            // The order is X,Y, matching WriteExtent. A centre without a comma throws
            // IndexOutOfRangeException.
            extent.Centre = new Coordinate(double.Parse(centre[0], CultureInfo.InvariantCulture), double.Parse(centre[1], CultureInfo.InvariantCulture));
            extent.Resolution = double.Parse(reader.GetAttribute("resolution"), CultureInfo.InvariantCulture);
            // Older files may have no zoom attribute, and then zoom is read as 0.
            extent.Zoom = double.Parse(reader.GetAttribute("zoom") ?? "0", CultureInfo.InvariantCulture); // default if missing
        }

        private static void WriteExtent(MapExtent extent, XmlWriter writer)
        {
            writer.WriteStartElement("Extent");
            // Invariant formatting keeps the decimal separator a period, so the comma stays the
            // only separator between X and Y.
            writer.WriteAttributeString("centre", string.Format("{0},{1}", extent.Centre.X.ToStringInvariant(), extent.Centre.Y.ToStringInvariant()));
            writer.WriteAttributeString("resolution", string.Format("{0}", extent.Resolution.ToStringInvariant()));
            writer.WriteAttributeString("zoom", string.Format("{0}", extent.Zoom.ToStringInvariant()));
            writer.WriteEndElement();
        }

        #endregion
    }
}
