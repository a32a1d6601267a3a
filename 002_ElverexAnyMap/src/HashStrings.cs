namespace Elverex.AnyMap
{
    public enum CompassStyles
    {
        RotatingNeedle,
        RotatingDial
    }
    public enum CoordinateFormats
    {
        Degrees,
		DegreesMinutesSeconds,
        DegreesMinutes
    }

    /// <summary>
    /// DrawLines takes the x and y coordinates of its points as two separate arrays.
    /// </summary>
    public interface ICanvas
    {
        Xamarin.Forms.Color Color { get; set; }
        void DrawLine(float startX, float startY, float endX, float endY, int thickness);
        void DrawLines(float[] x, float[] y, int thickness);
        void DrawPoint(float x, float y);
        void DrawText(string text, float x, float y, Xamarin.Forms.TextAlignment alignment, float degrees);
        float TextSize { get; set; }
    }

    /// <summary>
    /// None is the default value of this enum.
    /// </summary>
    public enum MapSourcePickerMode
    {
        None,
        ForImport,
        ForImportFromLibrary,
        ForExport,
        ForShare
    }

    public interface IHybridWebViewRenderer
    {
        void SizeChanged(double width, double height);
    }
    /// <summary>
    /// Corrupt is the default value, so a state that is never assigned reads as Corrupt.
    /// </summary>
    public enum OfflineMapState
    {
        Corrupt,
		DownloadErrored,
		DownloadPaused,
		DownloadRunning,
		Ready
    }
}
