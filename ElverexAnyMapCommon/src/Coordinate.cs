namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// X is the longitude (easting) and Y the latitude (northing).
    /// </summary>
    public class Coordinate
    {
        public Coordinate(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }
}
