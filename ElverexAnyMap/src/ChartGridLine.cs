/*
 * Pairs a chart grid line's float ordinate with its display text.
 */
namespace Elverex.AnyMap
{
    public class ChartGridLine
    {
        public float Ordinate { get; set; }
        public string Text { get; set; }
    }
}
