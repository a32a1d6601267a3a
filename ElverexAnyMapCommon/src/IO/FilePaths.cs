/*
 * Fixed folder names, each relative to ".", plus the file names and other locations that the app
 * uses, each with its own prefix.
 */
namespace Elverex.AnyMap.Common.IO
{
    public static class FilePaths
    {
        #region --> Public Fields <--

        public const string PersistedState   = ".";
        public const string LogFiles         = "./LogFiles";
        /// <summary>
        /// MapSourceXmlExtensions writes the literal "./MapSources/MapSources.xml" and does not
        /// build it from this constant, so changing the constant does not move that file.
        /// </summary>
        public const string MapSources       = "./MapSources";
        public const string OfflineMaps      = "./OfflineMaps";
        public const string GpxTracks        = "./GpxTracks";
        public const string Temp             = "./Temp";
        public const string CurrentTrackFile = "Current.gpx2";
        public const string TrialMarkerFile  = "X:/Acti-map.txt";
        public const string MapSourceLibrary = "local:TopoSources.xml";

        #endregion
    }
}
