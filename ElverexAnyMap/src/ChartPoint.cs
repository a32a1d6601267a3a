/*
 * One chart point, held as a pair of float coordinates.
 */
namespace Elverex.AnyMap
{
    public class ChartPoint
    {
        public float X { get; set; }
        public float Y { get; set; }
    }
}
