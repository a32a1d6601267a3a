using System.Collections.Generic;

namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// The content of one GPX (or imported TCX) file.
    /// </summary>
    public class GpxFile
    {
        public GpxFile()
        {
            Routes = new List<GpxRoute>();
            Tracks = new List<GpxTrack>();
            Waypoints = new List<GpxWaypoint>();
        }

        public string Creator { get; set; }
        public List<GpxRoute> Routes { get; private set; }
        public List<GpxTrack> Tracks { get; private set; }
        public List<GpxWaypoint> Waypoints { get; private set; }
    }
}
