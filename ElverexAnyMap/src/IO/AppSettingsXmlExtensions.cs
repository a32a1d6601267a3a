/*
 * Converts AppSettings to and from one XML element through a single table that gives each
 * attribute name a getter and a setter, so reading and writing always cover the same settings in
 * the same order. The file methods only wrap the string methods around the settings file: reading
 * loads the whole file and then parses it, and writing stores the serialised element in the file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Elverex.AnyMap.Common.IO;

namespace Elverex.AnyMap.IO
{
    /// <summary>
    /// Saves and restores AppSettings as one Settings element with an attribute per setting.
    /// Attributes that are absent keep the setting's default.
    /// </summary>
    public static class AppSettingsXmlExtensions
    {
        public const string FilePath = "./AppSettings.xml";

        /// <summary>
        /// Enums are stored by name and parsed with case-sensitive Enum.Parse; numbers and booleans
        /// go through XmlConvert and so are culture-invariant; the date keeps only year, month and
        /// day as eight digits and drops the time of day. Adding a setting takes one entry here.
        /// </summary>
        private static readonly (string Name, Func<AppSettings, string> Get, Action<AppSettings, string> Set)[] _attributes =
        {
            ("culture", s => s.Culture, (s, v) => s.Culture = v),
            ("displayUnits", s => s.DisplayUnits.ToString(), (s, v) => s.DisplayUnits = Enum.Parse<DisplayUnits>(v)),
            ("coordinateFormat", s => s.CoordinateFormat.ToString(), (s, v) => s.CoordinateFormat = Enum.Parse<CoordinateFormats>(v)),
            ("gpxTrackWidth", s => XmlConvert.ToString(s.GpxTrackWidth), (s, v) => s.GpxTrackWidth = XmlConvert.ToInt32(v)),
            ("gpxTrackColour", s => s.GpxTrackColour.ToString(), (s, v) => s.GpxTrackColour = Enum.Parse<GpxTrackColour>(v)),
            ("compassSize", s => XmlConvert.ToString(s.CompassSize), (s, v) => s.CompassSize = XmlConvert.ToInt32(v)),
            ("compassStyle", s => s.CompassStyle.ToString(), (s, v) => s.CompassStyle = Enum.Parse<CompassStyles>(v)),
            ("mapViewportScale", s => XmlConvert.ToString(s.MapViewportScale), (s, v) => s.MapViewportScale = XmlConvert.ToDouble(v)),
            ("showMapBackButton", s => XmlConvert.ToString(s.ShowMapBackButton), (s, v) => s.ShowMapBackButton = XmlConvert.ToBoolean(v)),
            ("showMapZoomButtons", s => XmlConvert.ToString(s.ShowMapZoomButtons), (s, v) => s.ShowMapZoomButtons = XmlConvert.ToBoolean(v)),
            ("debugMode", s => XmlConvert.ToString(s.DebugMode), (s, v) => s.DebugMode = XmlConvert.ToBoolean(v)),
            ("debugLogging", s => XmlConvert.ToString(s.IsDebugLoggingEnabled), (s, v) => s.IsDebugLoggingEnabled = XmlConvert.ToBoolean(v)),
            ("errorLogging", s => XmlConvert.ToString(s.IsErrorLoggingEnabled), (s, v) => s.IsErrorLoggingEnabled = XmlConvert.ToBoolean(v)),
            ("fatalLogging", s => XmlConvert.ToString(s.IsFatalLoggingEnabled), (s, v) => s.IsFatalLoggingEnabled = XmlConvert.ToBoolean(v)),
            ("infoLogging", s => XmlConvert.ToString(s.IsInfoLoggingEnabled), (s, v) => s.IsInfoLoggingEnabled = XmlConvert.ToBoolean(v)),
            ("warnLogging", s => XmlConvert.ToString(s.IsWarnLoggingEnabled), (s, v) => s.IsWarnLoggingEnabled = XmlConvert.ToBoolean(v)),
            ("nextRatingPromptDate", s => s.NextRatingPromptDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture),
                (s, v) => s.NextRatingPromptDate = DateTime.ParseExact(v, "yyyyMMdd", CultureInfo.InvariantCulture)),
        };

        public static void FromAppSettingsXmlFile(this AppSettings settings)
        {
            using (var reader = new StreamReader(FileX.OpenRead(FilePath)))
                settings.FromXmlString(reader.ReadToEnd());
        }

        public static void FromXmlString(this AppSettings settings, string xml)
        {
            var xmlReaderSettings = new XmlReaderSettings() { IgnoreComments = true, IgnoreProcessingInstructions = true, IgnoreWhitespace = true };
            var reader = XmlReader.Create(new StringReader(xml), xmlReaderSettings);
            // MoveToContent skips anything before the root element, so GetAttribute below reads
            // that element's attributes whatever the element is called.
            reader.MoveToContent();

            foreach (var attribute in _attributes)
            {
                var value = reader.GetAttribute(attribute.Name);
                // A missing attribute leaves its setting unchanged and unknown attributes are
                // ignored; a malformed value throws, and the settings earlier in the table stay
                // applied.
                if (value != null)
                    attribute.Set(settings, value);
            }
        }

        public static void ToAppSettingsXmlFile(this AppSettings settings)
        {
            using (var writer = new StreamWriter(FileX.Create(FilePath)))
                writer.Write(settings.ToXmlString());
        }

        public static string ToXmlString(this AppSettings settings)
        {
            var xml = new System.Text.StringBuilder();
            // No XML declaration is written, so the output is the bare element: a Settings tag
            // carrying every table attribute, self-closed by WriteEndElement because it has no
            // content.
            var xmlWriterSettings = new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = System.Text.Encoding.UTF8, Indent = true };
            var xmlWriter = XmlWriter.Create(xml, xmlWriterSettings);

            xmlWriter.WriteStartElement("Settings");
            foreach (var attribute in _attributes)
                xmlWriter.WriteAttributeString(attribute.Name, attribute.Get(settings));
            xmlWriter.WriteEndElement();

            // The writer buffers its output, so it must be flushed before the StringBuilder holds
            // the text.
            xmlWriter.Flush();
            return xml.ToString();
        }
    }
}
