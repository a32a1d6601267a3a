using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    /// <summary>
    /// A chart drawn by the platform renderer through ICanvas: grid lines across the view with
    /// their text, then the chart lines. Setting either list asks for a redraw.
    /// </summary>
    public class CanvasView : BoxView
    {
        private List<ChartGridLine> _gridLines = new List<ChartGridLine>();
        private List<ChartLine> _lines = new List<ChartLine>();

        public event EventHandler OnRedraw;

        public List<ChartGridLine> GridLines
        {
            get => _gridLines;
            set
            {
                _gridLines = value;
                OnRedraw?.Invoke(this, EventArgs.Empty);
            }
        }

        public List<ChartLine> Lines
        {
            get => _lines;
            set
            {
                _lines = value;
                OnRedraw?.Invoke(this, EventArgs.Empty);
            }
        }

        public void OnDraw(ICanvas canvas)
        {
            foreach (var gridLine in _gridLines)
            {
                canvas.Color = Color.LightGray;
                canvas.DrawLine(0, gridLine.Ordinate, (float)Width, gridLine.Ordinate, 1);
                canvas.Color = Color.Gray;
                canvas.DrawText(gridLine.Text, 0, gridLine.Ordinate, TextAlignment.Start, 0);
            }

            foreach (var line in _lines)
            {
                canvas.Color = line.Color;
                // A line of one point can only be shown as that point.
                if (line.Points.Count == 1)
                    canvas.DrawPoint(line.Points[0].X, line.Points[0].Y);
                else
                    canvas.DrawLines(line.Points.Select(p => p.X).ToArray(), line.Points.Select(p => p.Y).ToArray(), 2);
            }
        }
    }
}
