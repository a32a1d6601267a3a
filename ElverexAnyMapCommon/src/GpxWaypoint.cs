using System;

namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// A waypoint, route point or track point. default(DateTime) means no time.
    /// </summary>
    public class GpxWaypoint
    {
        public Coordinate Coordinate { get; set; }
        public double? Elevation { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime Time { get; set; }
    }
}
