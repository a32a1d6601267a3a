/*
 * A named GPX track with a colour; the constructor creates Segments empty, and the list can be
 * filled but never replaced.
 */
using System.Collections.Generic;

namespace Elverex.AnyMap.Common
{
    public class GpxTrack
    {
        public GpxTrack()
        {
            Segments = new List<GpxTrackSegment>();
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public GpxTrackColour Colour { get; set; }
        public List<GpxTrackSegment> Segments { get; private set; }
    }
}
