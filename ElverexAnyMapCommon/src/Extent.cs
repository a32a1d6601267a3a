namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// A bounding box in degrees: X is longitude, Y latitude.
    /// </summary>
    public class Extent
    {
        public Extent(double xMin, double yMin, double xMax, double yMax)
        {
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
        }

        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }
    }
}
