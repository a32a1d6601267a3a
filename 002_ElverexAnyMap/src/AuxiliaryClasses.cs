using Elverex.AnyMap.Common;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    /// <summary>
    /// Every property has a public setter, so one handler can change these values and later
    /// handlers will see the change.
    /// </summary>
    public class CaptureEventArgs : EventArgs
    {
        public CaptureEventArgs(MapSource source, Extent extent, int minZoom)
        {
            Source = source;
            Extent = extent;
            MinZoom = minZoom;
        }
        public MapSource Source { get; set; }
        public Extent Extent { get; set; }
        public int MinZoom { get; set; }
    }

    public class ChartGridLine
    {
        public float Ordinate { get; set; }
        public string Text { get; set; }
    }

    public class ChartLine
    {
        public Color Color { get; set; }
        /// <summary>
        /// Points starts out null, so assign a list before adding chart points.
        /// </summary>
        public List<ChartPoint> Points { get; set; }
    }

    public class ColourSettings
    {
        public Color DialogTextButton { get; set; }
        public Color TextEntry { get; set; }
    }
    public class ContextMenuEventArgs
    {
        public ContextMenuEventArgs(View anchor)
        {
            Anchor = anchor;
        }
        /// <summary>
        /// Only the constructor sets the anchor.
        /// </summary>
        public View Anchor { get; private set; }
    }
}
