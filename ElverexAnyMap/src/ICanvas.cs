/*
 * A drawing surface with a settable colour and text size that draws lines, polylines from separate
 * x and y arrays, points, and aligned text rotated by a given number of degrees.
 */
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    public interface ICanvas
    {
        Color Color
        {
            get;
            set;
        }
        void DrawLine(float startX, float startY, float endX, float endY, int thickness);
        void DrawLines(float[] x, float[] y, int thickness);
        void DrawPoint(float x, float y);
        void DrawText(string text, float x, float y, TextAlignment alignment, float degrees);
        float TextSize
        {
            get;
            set;
        }
    }
}
