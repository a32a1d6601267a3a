/*
 * Bundles a map source, an extent and a minimum zoom into event arguments; the constructor sets
 * all three, and the setters allow later changes.
 */
using Elverex.AnyMap.Common;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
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
        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        public int MinZoom { get; set; }
    }
}
