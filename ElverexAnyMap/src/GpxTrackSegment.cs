/*
 * Holds a track segment's waypoints in a list that starts empty; callers can fill it but cannot
 * replace it.
 */
using System.Collections.Generic;

namespace Elverex.AnyMap
{
    public class GpxTrackSegment
    {
        public GpxTrackSegment()
        {
            Points = new List<GpxWaypoint>();
        }

        #region Properties

        public List<GpxWaypoint> Points { get; private set; }

        #endregion
    }
}
