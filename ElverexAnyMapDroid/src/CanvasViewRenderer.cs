/*
 * Android renderer that draws a shared CanvasView by handing itself to the view as an ICanvas.
 * Callers give coordinates, thicknesses and text size in density-independent units, and each
 * member multiplies them by the display density. When the view raises OnRedraw, the renderer
 * invalidates itself. Android then calls OnDraw, which stores the frame's Canvas and calls the
 * element's OnDraw. The draw methods use that stored canvas, so they work only inside that
 * callback.
 */
using System;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Elverex.AnyMap.Droid;
using Color = Xamarin.Forms.Color;

[assembly:ExportRenderer(typeof(CanvasView), typeof(CanvasViewRenderer))]

namespace Elverex.AnyMap.Droid
{
    public class CanvasViewRenderer : BoxRenderer, ICanvas
    {
        /// <summary>
        /// Pixels per density-independent unit, read once at construction.
        /// </summary>
        private float _density;
        /// <summary>
        /// Null until the first OnDraw; replaced on every frame.
        /// </summary>
        private Canvas _canvas;
        private Paint _paint;
        private Color _color;

        public CanvasViewRenderer(Context context) : base(context)
        {
            _density = Resources.DisplayMetrics.Density;
            _color = Color.Default;

            _paint = new Paint
                {
                    Color = _color.ToAndroid(),
                };

            _paint.TextSize = 10 * _density;
            _paint.StrokeCap = Paint.Cap.Round;
        }

        Color ICanvas.Color
        {
            get => _color;
            // Keeps the Forms color and the paint's Android color in step.
            set => _paint.Color = (_color = value).ToAndroid();
        }

        void ICanvas.DrawLine(float startX, float startY, float endX, float endY, int thickness)
        {
            _paint.StrokeWidth = thickness * _density;
            _canvas.DrawLine(startX * _density, startY * _density, endX * _density, endY * _density, _paint);
        }

        /// <summary>
        /// x and y are parallel arrays of points; y must be at least as long as x.
        /// </summary>
        void ICanvas.DrawLines(float[] x, float[] y, int thickness)
        {
            float[] pts = new float[x.Length * 2];

            for(int i = 0; i < x.Length; ++i)
            {
                pts[i << 1] = x[i] * _density;
                pts[(i << 1) + 1] = y[i] * _density;
            }

            // Thickness 2 at density 3 gives a 6-pixel stroke.
            _paint.StrokeWidth = thickness * _density;
            // Canvas.DrawLines joins points in separate pairs (p0-p1, p2-p3), ignoring an unpaired
            // last point.
            _canvas.DrawLines(pts, _paint);

            // Offsetting by one point fills the gaps (p1-p2, p3-p4) so the result is a connected
            // polyline; this needs at least three points.
            if(pts.Length > 4)
                _canvas.DrawLines(pts, 2, pts.Length - 2, _paint);
        }

        void ICanvas.DrawPoint(float x, float y)
        {
            _paint.SetStyle(Paint.Style.FillAndStroke);
            // At density 2, x = 3 gives a rectangle from 6 to 7, one unit square.
            _canvas.DrawRect(
                x * _density,
                y * _density,
                (x + 1) * _density - 1,
                (y + 1) * _density - 1,
                _paint);
        }

        void ICanvas.DrawText(string text, float x, float y, TextAlignment alignment, float degrees)
        {
            _paint.TextAlign = alignment switch
            {
                TextAlignment.Center => Paint.Align.Center,
                TextAlignment.End => Paint.Align.Right,
                _ => Paint.Align.Left,
            };

            if(degrees != 0)
            {
                // Rotates about the text anchor; Restore undoes it so later drawing is not
                // rotated.
                _canvas.Save();
                _canvas.Rotate(degrees, x * _density, y * _density);
            }

            _canvas.DrawText(text, x * _density, y * _density, _paint);

            if(degrees != 0)
                _canvas.Restore();
        }

        float ICanvas.TextSize
        {
            get => _paint.TextSize / _density;
            set => _paint.TextSize = value * _density;
        }

        /// <summary>
        /// Draws the element's content before the base box rendering.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            _canvas = canvas;
            ((CanvasView)Element).OnDraw(this);
            base.OnDraw(canvas);
        }

        protected override void OnElementChanged(
            ElementChangedEventArgs<BoxView> e)
        {
            // Moves the redraw subscription to the new element so a replaced view no longer
            // triggers invalidation here.
            if(e.OldElement != null)
                ((CanvasView)e.OldElement).OnRedraw -= OnRedraw;

            base.OnElementChanged(e);

            if(e.NewElement != null)
                ((CanvasView)e.NewElement).OnRedraw += OnRedraw;
        }

        private void OnRedraw(object sender, System.EventArgs e) => Invalidate();
    }
}
