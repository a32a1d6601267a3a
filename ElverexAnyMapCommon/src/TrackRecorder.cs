using System.Collections.Generic;
using Elverex.AnyMap.Common.IO;
using Elverex.AnyMap.IO;

namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// Holds the track being recorded, kept in FilePaths.CurrentTrackFile under ./GpxTracks.
    /// </summary>
    public class TrackRecorder
    {
        /// <summary>
        /// An earlier current track file is read back, so what it holds is kept.
        /// </summary>
        public TrackRecorder(GpxTrackColour colour)
        {
            CurrentTrack = new CurrentGpxTrack { Colour = colour };

            if (FileX.Exists(CurrentGpxTrack.FilePath))
            {
                var file = new GpxFile();
                using (var stream = FileX.OpenRead(CurrentGpxTrack.FilePath))
                    file.FromGpxStream(stream, true);

                CurrentTrack.Waypoints.AddRange(file.Waypoints);
                if (file.Tracks.Count > 0)
                {
                    CurrentTrack.Name = file.Tracks[0].Name;
                    CurrentTrack.Segments.AddRange(file.Tracks[0].Segments);
                }
            }
        }

        public CurrentGpxTrack CurrentTrack { get; private set; }
    }


    /// <summary>
    /// The current track with the waypoints added to it; every change is saved to its file.
    /// </summary>
    public class CurrentGpxTrack : GpxTrack
    {
        public const string FilePath = FilePaths.GpxTracks + "/" + FilePaths.CurrentTrackFile;

        public List<GpxWaypoint> Waypoints { get; } = new List<GpxWaypoint>();

        public void AppendWaypoint(GpxWaypoint waypoint)
        {
            Waypoints.Add(waypoint);
            Save();
        }

        private void Save()
        {
            var file = new GpxFile();
            file.Waypoints.AddRange(Waypoints);
            file.Tracks.Add(this);

            using (var stream = FileX.Create(FilePath))
                file.ToGpxStream(stream);
        }
    }
}
