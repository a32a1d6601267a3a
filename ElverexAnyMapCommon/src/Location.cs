namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// One position fix; altitude and bearing are null when the fix does not carry them.
    /// </summary>
    public class Location
    {
        public Location(Coordinate coordinate, double? altitude, double? bearing)
        {
            Coordinate = coordinate;
            Altitude = altitude;
            Bearing = bearing;
        }

        public Coordinate Coordinate { get; private set; }
        public double? Altitude { get; private set; }
        public double? Bearing { get; private set; }
    }
}
