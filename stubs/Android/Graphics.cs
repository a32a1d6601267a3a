// Stand-in for Android.Graphics (Mono.Android): colours, paints and a canvas. Nothing is
// rasterised: the Canvas records each operation (lines, rectangles, text, save/rotate/restore)
// with the paint's colour, stroke width, text size, text alignment and style and the rotation in
// force, for the host or a test to read back.
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Runtime;

namespace Android.Graphics
{
    /// <summary>An ARGB colour.</summary>
    public struct Color : IEquatable<Color>
    {
        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public Color(int argb)
        {
            A = (byte)(argb >> 24);
            R = (byte)(argb >> 16);
            G = (byte)(argb >> 8);
            B = (byte)argb;
        }

        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Transparent => new Color(0, 0, 0, 0);

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public bool Equals(Color other) => ToArgb() == other.ToArgb();

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => ToArgb();

        public static bool operator ==(Color left, Color right) => left.Equals(right);

        public static bool operator !=(Color left, Color right) => !left.Equals(right);

        public override string ToString() => "#" + ToArgb().ToString("X8", CultureInfo.InvariantCulture);
    }

    [Register("android/graphics/Paint", DoNotGenerateAcw = true)]
    public class Paint : Java.Lang.Object
    {
        private Style _style = Style.Fill;

        public enum Align
        {
            Left = 0,
            Center = 1,
            Right = 2,
        }

        public enum Cap
        {
            Butt = 0,
            Round = 1,
            Square = 2,
        }

        public enum Style
        {
            Fill = 0,
            Stroke = 1,
            FillAndStroke = 2,
        }

        /// <summary>Android's default paint colour is opaque black.</summary>
        public Color Color { get; set; } = new Color(0, 0, 0);

        public float TextSize { get; set; } = 12f;

        public float StrokeWidth { get; set; }

        public Cap StrokeCap { get; set; } = Cap.Butt;

        public Align TextAlign { get; set; } = Align.Left;

        public void SetStyle(Style style)
        {
            _style = style;
        }

        public Style GetStyle() => _style;
    }

    /// <summary>
    /// Nothing is drawn in this stub, unlike Android's Canvas, which draws into its bitmap; each
    /// call only appends a Record.
    /// </summary>
    [Register("android/graphics/Canvas", DoNotGenerateAcw = true)]
    public class Canvas : Java.Lang.Object
    {
        private readonly List<Record> _records = new List<Record>();
        private readonly Stack<(float Degrees, float PivotX, float PivotY)> _saved = new Stack<(float, float, float)>();
        private float _rotation;
        private float _pivotX;
        private float _pivotY;

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
            Add(RecordKind.Line, startX, startY, stopX, stopY, null, paint);
        }

        /// <summary>Each 4 floats x0, y0, x1, y1 are one separate line segment.</summary>
        public void DrawLines(float[] pts, Paint paint)
        {
            if (pts == null)
            {
                throw new ArgumentNullException(nameof(pts));
            }
            DrawLines(pts, 0, pts.Length, paint);
        }

        /// <summary>Each 4 floats x0, y0, x1, y1 of pts[offset .. offset + count) are one separate line segment.</summary>
        public void DrawLines(float[] pts, int offset, int count, Paint paint)
        {
            if (pts == null)
            {
                throw new ArgumentNullException(nameof(pts));
            }
            if (offset < 0 || count < 0 || offset + count > pts.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }
            for (int i = offset; i + 3 < offset + count; i += 4)
            {
                Add(RecordKind.Line, pts[i], pts[i + 1], pts[i + 2], pts[i + 3], null, paint);
            }
        }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
            Add(RecordKind.Rect, left, top, right, bottom, null, paint);
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
            Add(RecordKind.Text, x, y, x, y, text, paint);
        }

        public int Save()
        {
            lock (_records)
            {
                _saved.Push((_rotation, _pivotX, _pivotY));
                AddLocked(RecordKind.Save, 0, 0, 0, 0, null, null);
                return _saved.Count;
            }
        }

        public void Rotate(float degrees, float px, float py)
        {
            lock (_records)
            {
                // Angles are summed and only the last pivot is kept, so rotations about different
                // pivots do not compose as they do on Android. There, each Rotate(degrees, px, py)
                // is applied to the canvas matrix and leaves a translation when the pivots differ.
                _rotation += degrees;
                _pivotX = px;
                _pivotY = py;
                AddLocked(RecordKind.Rotate, px, py, px, py, null, null);
            }
        }

        public void Restore()
        {
            lock (_records)
            {
                if (_saved.Count == 0)
                {
                    throw new InvalidOperationException("Underflow in restore - more restores than saves");
                }
                (_rotation, _pivotX, _pivotY) = _saved.Pop();
                AddLocked(RecordKind.Restore, 0, 0, 0, 0, null, null);
            }
        }

        // Stand-in controls: what was drawn.

        /// <summary>Stand-in control: every operation, in drawing order.</summary>
        public IReadOnlyList<Record> Records
        {
            get
            {
                lock (_records)
                {
                    return _records.ToArray();
                }
            }
        }

        private void Add(RecordKind kind, float x0, float y0, float x1, float y1, string text, Paint paint)
        {
            if (paint == null)
            {
                throw new ArgumentNullException(nameof(paint));
            }
            lock (_records)
            {
                AddLocked(kind, x0, y0, x1, y1, text, paint);
            }
        }

        private void AddLocked(RecordKind kind, float x0, float y0, float x1, float y1, string text, Paint paint)
        {
            _records.Add(new Record
            {
                Kind = kind,
                X0 = x0,
                Y0 = y0,
                X1 = x1,
                Y1 = y1,
                Text = text,
                Color = paint?.Color ?? default,
                StrokeWidth = paint?.StrokeWidth ?? 0,
                TextSize = paint?.TextSize ?? 0,
                TextAlign = paint?.TextAlign ?? Paint.Align.Left,
                Style = paint?.GetStyle() ?? Paint.Style.Fill,
                Rotation = _rotation,
                RotationPivotX = _pivotX,
                RotationPivotY = _pivotY,
            });
        }

        public enum RecordKind
        {
            Line,
            Rect,
            Text,
            Save,
            Rotate,
            Restore,
        }

        /// <summary>
        /// Stand-in: one recorded operation. Line: (X0, Y0)-(X1, Y1); Rect: left X0, top Y0, right
        /// X1, bottom Y1; Text: Text at (X0, Y0); Rotate: pivot at (X0, Y0). Paint values are those
        /// at the time of drawing (defaults for Save/Rotate/Restore). Rotation is the total rotation
        /// in degrees in force after the operation, about the last Rotate's pivot.
        /// </summary>
        public sealed class Record
        {
            public RecordKind Kind { get; internal set; }
            public float X0 { get; internal set; }
            public float Y0 { get; internal set; }
            public float X1 { get; internal set; }
            public float Y1 { get; internal set; }
            public string Text { get; internal set; }
            public Color Color { get; internal set; }
            public float StrokeWidth { get; internal set; }
            public float TextSize { get; internal set; }
            public Paint.Align TextAlign { get; internal set; }
            public Paint.Style Style { get; internal set; }
            public float Rotation { get; internal set; }
            public float RotationPivotX { get; internal set; }
            public float RotationPivotY { get; internal set; }

            public override string ToString()
            {
                string rotation = Rotation != 0 ? FormattableString.Invariant($" rot={Rotation}@({RotationPivotX},{RotationPivotY})") : "";
                switch (Kind)
                {
                    case RecordKind.Line:
                    case RecordKind.Rect:
                        return FormattableString.Invariant($"{Kind} ({X0},{Y0})-({X1},{Y1}) color={Color} width={StrokeWidth} style={Style}{rotation}");
                    case RecordKind.Text:
                        return FormattableString.Invariant($"Text \"{Text}\" at ({X0},{Y0}) color={Color} size={TextSize} align={TextAlign}{rotation}");
                    case RecordKind.Rotate:
                        return FormattableString.Invariant($"Rotate{rotation}");
                    default:
                        return Kind.ToString();
                }
            }
        }
    }
}
