namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// The part of the map on screen: its centre, resolution and zoom.
    /// </summary>
    public class MapExtent
    {
        public Coordinate Centre { get; set; }
        public double Resolution { get; set; }
        public double Zoom { get; set; }
    }
}
