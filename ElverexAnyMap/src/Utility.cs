/*
 * Turns raw values into display text: altitudes, distances, bearings, durations, coordinates, byte
 * sizes and file types. Units and coordinate style are read from App.Current.Settings on each
 * call, so a settings change shows on the next call. It also picks a track file's icon from the
 * loaded routes, tracks and waypoints, and sorts file lists by name. The methods share only the
 * bearing table and the unit constants.
 */
using Elverex.AnyMap.Common;

using System;
using System.Collections.Generic;
using System.IO;

namespace Elverex.AnyMap
{
    internal static class Utility
    {
        /// <summary>
        /// Sixteen compass points from S round to S again, 17 entries, so index 0 and index 16 both
        /// give S for bearings of -180 and 180.
        /// </summary>
        private static string[] _bearingSegmentText;
        private const float METRES_TO_YARDS = 1.0936133f;
        private const float METRES_TO_FEET = 3.28084f;
        private const float MILES_TO_YARDS = 1760f;
        private const float MILES_TO_FEET = 5280f;
        /// <summary>
        /// Binary units: KB is 1024 bytes, MB is 1024² and GB is 1024³.
        /// </summary>
        private const ulong KB = 1024;
        private const ulong MB = KB * KB;
        private const ulong GB = KB * KB * KB;

        static Utility()
        {
            _bearingSegmentText = new[] { "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW", "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S" };
        }
       
        public static string GetAltitudeDescription(double metres, bool withUnits)
        {
            // Without units the number is still converted, so 100 m shows as 328 in US or Imperial
            // mode.
            if (withUnits)
                return GetAltitudeDescription(metres);
            else if (App.Current.Settings.DisplayUnits == DisplayUnits.US || App.Current.Settings.DisplayUnits == DisplayUnits.Imperial)
                return $"{Math.Round(metres * METRES_TO_FEET)}";
            else
                return $"{Math.Round(metres)}";
        }
        
        public static string GetAltitudeDescription(double metres)
        {
            if (App.Current.Settings.DisplayUnits == DisplayUnits.US || App.Current.Settings.DisplayUnits == DisplayUnits.Imperial)
                return $"{Math.Round(metres * METRES_TO_FEET)}ft";
            else
                return $"{Math.Round(metres)}m";
        }
        
        public static string GetBearingDescription(double bearing)
        {
            // Negative bearings move into 0 to 360, so -90 prints as 270°; rounding comes after
            // the shift, so 359.6 prints as 360°.
            if (bearing < 0)
                bearing = 360 + bearing;

            return $"{(int)Math.Round(bearing)}°";
        }
        
        /// <summary>
        /// Expects a bearing from -180 to 360; above 180 it becomes a negative angle. For example
        /// 90 gives round(4) + 8 = 12, "E", and 200 becomes -160, giving -7 + 8 = 1, "SSW".
        /// </summary>
        public static string GetBearingSymbolDescription(double bearing)
        {
            if (bearing > 180)
                bearing = bearing - 360;

            var index = (int)Math.Round(bearing / 22.5) + 8;
            return _bearingSegmentText[index] ?? "";
        }
       
        // metres
        public static string GetDistanceDescription(double metres)
        {
            if (App.Current.Settings.DisplayUnits == DisplayUnits.US)
            {
                // Yards are rounded to a whole number first. Below half a mile (880 yd) they show
                // as yards, then as miles with two decimals up to 100 miles and one decimal
                // beyond. 1000 m gives 1094 yd, shown as "0.62mi".
                double yards = (int)Math.Round(metres * METRES_TO_YARDS);

                if (yards < MILES_TO_YARDS / 2)
                    return $"{yards}yd";
                else if (yards < MILES_TO_YARDS * 100)
                    return (yards / MILES_TO_YARDS).ToString("0.##mi");
                else
                    return (yards / MILES_TO_YARDS).ToString("0.#mi");
            }
            else if (App.Current.Settings.DisplayUnits == DisplayUnits.Imperial)
            {
                // Same scheme in feet, switching to miles at 2640 ft: 500 m gives "1640ft".
                double feet = (int)Math.Round(metres * METRES_TO_FEET);

                if (feet < MILES_TO_FEET / 2)
                    return $"{feet}ft";
                else if (feet < MILES_TO_FEET * 100)
                    return (feet / MILES_TO_FEET).ToString("0.##mi");
                else
                    return (feet / MILES_TO_FEET).ToString("0.#mi");
            }
            else
            {
                // Rounded to whole metres, then shown as kilometres from 1000 m: 1234.4 m gives
                // "1.23km". From 100 km on, only one decimal is kept.
                metres = Math.Round(metres);
                if (metres < 1000)
                    return $"{metres}m";
                else if (metres < 100000)
                    return (metres / 1000).ToString("0.##km");
                else
                    return (metres / 1000).ToString("0.#km");
            }
        }
        
        // seconds
        public static string GetDurationDescription(int seconds)
        {
            // Zero shows as a dash rather than 00:00:00.
            if (seconds == 0)
                return "-";
            else
            {
                // Integer division splits the total: 90061 s gives 1 day, 1 hour, 1 minute and 1
                // second, shown as "1 day, 01:01:01".
                var days = seconds / (24 * 3600);
                var hours = (seconds - (days * 24 * 3600)) / 3600;
                var minutes = (seconds - (days * 24 * 3600) - (hours * 3600)) / 60;
                seconds = seconds % 60;
                return (days > 1 ? $"{days} days, " : (days == 1 ? "1 day, " : "")) + hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
            }
        }

        public static string GetFileTypeDescription(string file)
        {
            // The extension is lower-cased, so "Walk.GPX" counts as a GPX file; a name with no
            // extension gives "file".
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".anmt": return "offline map file";
                case ".gpx": return "GPX file";
                case ".tcx": return "training center file";
                default: return "file";
            }
        }

        public static string GetLatLonDescription(double degrees)
        {
            const string degreesSymbol = "°";

            switch (App.Current.Settings.CoordinateFormat)
            {
                case CoordinateFormats.DegreesMinutesSeconds:
                    {
                        // The sign is removed and printed once in front, so degrees, minutes and
                        // seconds are all computed from the absolute value.
                        var minus = degrees < 0;
                        degrees = Math.Abs(degrees);
                        var d = (int)Math.Truncate(degrees);
                        // The seconds are rounded to the decimals shown before minutes are taken
                        // from them, so -41.3 gives "-41° 18' 0"" rather than 17' 60".
                        var seconds = Math.Round((degrees - d) * 3600, 4);
                        var m = (int)(seconds / 60);
                        var s = seconds % 60;

                        return (minus ? "-" : "") + d.ToString() + degreesSymbol + " " + m.ToString() + "' " + s.ToStringInvariant("0.####") + "\"";
                    }
                case CoordinateFormats.DegreesMinutes:
                    {
                        var minus = degrees < 0;
                        degrees = Math.Abs(degrees);
                        var d = (int)Math.Truncate(degrees);
                        // Minutes keep their fraction: 51.5 gives 51° 30'.
                        var m = (degrees * 60) - (d * 60);

                        return (minus ? "-" : "") + d.ToString() + degreesSymbol + " " + m.ToStringInvariant("0.#####") + "'";
                    }
                default:
                    {
                        // Decimal degrees keep the sign in the number itself.
                        return degrees.ToStringInvariant("0.#######") + degreesSymbol;
                    }
            }
        }
       
        /// <summary>
        /// fractionalUnder100Mb sets where megabytes lose their decimal. When true this happens at
        /// 100 MB, when false at 10 MB, so 15.5 MB shows as "15.5 MB" or "15 MB".
        /// </summary>
        public static string GetSizeDescription(ulong bytes, bool fractionalUnder100Mb = true)
        {
            // Exact counts run to 10000 bytes, so the one-decimal KB step only covers 10000 to
            // 10239 bytes. Whole-unit steps use integer division, which truncates: 20000 bytes
            // gives "19 KB".
            if (bytes < 10000)
                return $"{bytes} bytes";
            else if (bytes < KB * 10)
                return (bytes / (double)KB).ToString("#.# KB");
            else if (bytes < KB * 1000)
                return (bytes / KB).ToString("# KB");
            else if (fractionalUnder100Mb ? bytes < MB * 100 : bytes < MB * 10)
                return (bytes / (double)MB).ToString("#.# MB");
            else if (bytes < MB * 1000)
                return (bytes / MB).ToString("# MB");
            else if (bytes < GB * 10)
                return (bytes / (double)GB).ToString("#.# GB");
            else
                return (bytes / GB).ToString("# GB");
        }
        
        public static string GetTrackImageName(string filename, bool alwaysUseGpxImages)
        {
            GpxTrackColour colour;

            // The colour comes from the first source that knows the file: the recording track,
            // then loaded routes, then loaded tracks. A waypoint file is black, and any other file
            // gets the enum's default value. The first route or track's colour stands for the
            // whole file, so its list must hold at least one item.
            if (filename == Common.IO.FilePaths.CurrentTrackFile)
                colour = App.Current.TrackRecorder.CurrentTrack.Colour;
            else if (App.Current.CurrentRoutes.TryGetValue(filename, out List<GpxRoute> routes))
                colour = routes[0].Colour;
            else if (App.Current.CurrentTracks.TryGetValue(filename, out List<GpxTrack> tracks))
                colour = tracks[0].Colour;
            else // waypoint
                colour = App.Current.CurrentWaypoints.ContainsKey(filename) ? GpxTrackColour.Black : default(GpxTrackColour);

            // Only a .tcx extension, in any letter case, selects the TCX icons.
            var tcx = Path.GetExtension(filename).ToUpperInvariant() == ".TCX";
            switch (colour)
            {
                case GpxTrackColour.Black: return alwaysUseGpxImages ? (tcx ? "icon-tcx-black.png" : "icon-gpx-black.png") : "icon-map-black.png";
                case GpxTrackColour.Blue: return alwaysUseGpxImages ? (tcx ? "icon-tcx-blue.png" : "icon-gpx-blue.png") : "icon-map-blue.png";
                case GpxTrackColour.Green: return alwaysUseGpxImages ? (tcx ? "icon-tcx-green.png" : "icon-gpx-green.png") : "icon-map-green.png";
                case GpxTrackColour.Red: return alwaysUseGpxImages ? (tcx ? "icon-tcx-red.png" : "icon-gpx-red.png") : "icon-map-red.png";
                // Any other colour ignores alwaysUseGpxImages and gives a black GPX or TCX icon.
                default: return tcx ? "icon-tcx-black.png" : "icon-gpx-black.png";
            }
        }

        /// <summary>
        /// Sorts in place by file name without folder or extension. Files sharing that name, such
        /// as "Walk.gpx" and "Walk.tcx", are ordered by their whole names.
        /// </summary>
        public static void SortFileNames(string[] files)
        {
            // Keys pair the bare name with the full path, and tuples compare their first items
            // before their second, which gives the order above. The same path appearing twice
            // makes Add throw.
            var set = new SortedDictionary<(string, string), string>();
            foreach (var file in files)
                set.Add((Path.GetFileNameWithoutExtension(file), file), file);

            // Each input path was added once, so the sorted values refill the array exactly,
            // starting from index 0.
            var i = 0;
            foreach (var file in set.Values)
                files[i++] = file;
        }
    }
}
