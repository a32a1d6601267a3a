/*
 * Checks how CanvasViewRenderer turns a CanvasView's grid lines and chart lines into canvas
 * drawing calls, and how text, rotation and line width pass through its ICanvas side. Each test
 * shows a view on the Screen and takes its renderer from FormsApplicationActivity. It then
 * compares the canvas records, with save and restore left out, against the expected text. The
 * constructor sets the display density to 3, so every coordinate, width and text size appears
 * three times larger on the canvas.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Elverex.AnyMap;
using Elverex.AnyMap.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Canvas = Android.Graphics.Canvas;
using Color = Xamarin.Forms.Color;
using Rectangle = Xamarin.Forms.Rectangle;

namespace AnyMap.Tests
{
    public class CanvasTests : AppTest
    {
        public CanvasTests(AppFixture fixture) : base(fixture)
        {
            Android.Content.Res.Resources.System.DisplayMetrics.Density = 3;
        }

        /// <summary>
        /// Pairs consecutive values into points: 0, 0, 10, 20, 30, 40 gives (0,0), (10,20),
        /// (30,40); an odd last value is dropped by the integer halving.
        /// </summary>
        private static ChartLine Line(Color color, params float[] xy) => new ChartLine
        {
            Color = color,
            Points = Enumerable.Range(0, xy.Length / 2).Select(i => new ChartPoint { X = xy[2 * i], Y = xy[2 * i + 1] }).ToList(),
        };

        private static string Drawn(Canvas canvas) => string.Join("\n", canvas.Records.Where(r => r.Kind != Canvas.RecordKind.Save && r.Kind != Canvas.RecordKind.Restore));

        [Fact]
        public void RendererDrawsTheChartScaledByDensityAndRedrawsOnRequest()
        {
            var chart = new CanvasView
            {
                GridLines = new List<ChartGridLine> { new ChartGridLine { Ordinate = 10, Text = "100 m" } },
                Lines = new List<ChartLine> { Line(Color.Red, 0, 0, 10, 20, 30, 40), Line(Color.Blue, 5, 6) },
            };
            var renderer = (CanvasViewRenderer)FormsApplicationActivity.GetRenderer(Screen.Show(chart));
            // The layout is queued on the main thread at 120 by 60 units, which the grid line
            // spans as 360 pixels.
            Device.BeginInvokeOnMainThread(() => chart.Layout(new Rectangle(0, 0, 120, 60)));

            // Scaled by 3, the grid line at ordinate 10 lies at y 30, and the red line's points
            // become (0,0), (30,60), (90,120), joined segment by segment. The blue line's single
            // point (5,6) is drawn as a small rectangle from (15,18).
            Assert.Equal(string.Join("\n",
                "Line (0,30)-(360,30) color=#FFD3D3D3 width=3 style=Fill",
                "Text \"100 m\" at (0,30) color=#FF808080 size=30 align=Left",
                "Line (0,0)-(30,60) color=#FFFF0000 width=6 style=Fill",
                "Line (30,60)-(90,120) color=#FFFF0000 width=6 style=Fill",
                "Rect (15,18)-(17,20) color=#FF0000FF width=6 style=FillAndStroke"), Drawn(renderer.Draw()));

            chart.Lines = new List<ChartLine> { Line(Color.Black, 1, 1, 2, 2) };
            // Replacing Lines invalidates the renderer once, and its next drawing holds the new
            // line at (3,3)-(6,6).
            Assert.Equal(1, renderer.InvalidateCount);
            Assert.Contains("Line (3,3)-(6,6) color=#FF000000 width=6 ", Drawn(renderer.LastDrawnCanvas));
        }

        [Fact]
        public void RotatedTextTurnsAboutItsAnchorOnly()
        {
            var chart = Screen.Show(new CanvasView());
            var renderer = (CanvasViewRenderer)FormsApplicationActivity.GetRenderer(chart);
            var canvas = renderer.Draw();
            ICanvas drawing = renderer;

            // The text size reads back as set, 12, while the canvas gets 36.
            drawing.TextSize = 12;
            drawing.DrawText("N", 10, 20, TextAlignment.Center, -90);
            drawing.DrawLine(0, 0, 1, 1, 1);

            Assert.Equal(12, drawing.TextSize);
            // The rotation of -90 is applied about the scaled anchor (30,60) for the text only;
            // the line drawn after it carries no rotation.
            Assert.Equal(string.Join("\n",
                "Rotate rot=-90@(30,60)",
                "Text \"N\" at (30,60) color=#FF000000 size=36 align=Center rot=-90@(30,60)",
                "Line (0,0)-(3,3) color=#FF000000 width=3 style=Fill"), Drawn(canvas));
        }
    }
}
