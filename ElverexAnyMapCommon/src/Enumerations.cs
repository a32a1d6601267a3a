/*
 * Enumerations shared by settings, map source parsing, platform services, page building and track
 * recording.
 */
namespace Elverex.AnyMap.Common
{
    public enum DisplayUnits
    {
        Metric = 0,
        Imperial = 1,
        US = 2,
    }


    public enum GpxTrackColour
    {
        None  = 0,
        Black = 1,
        Red   = 2,
        Green = 3,
        Blue  = 4,
    }


    public enum MapFileStatus
    {
        Complete = 0,
        Corrupt  = 1,
        Partial  = 2,
    }


    /// <summary>
    /// The member names are written to and read from the XML "type" attribute, matched without
    /// regard to case, so renaming a member breaks existing files. XYZ is assumed when the
    /// attribute is absent.
    /// </summary>
    public enum MapSourceType
    {
        ImageWMS = 0,
        TileWMS  = 1,
        XYZ      = 2,
    }


    public enum Permissions
    {
        Gps     = 0,
        Storage = 1,
    }


    /// <summary>
    /// ResourceFile.GetHtmlContent lower-cases the member name into a page's {platform}
    /// placeholder; for example, UWP becomes "uwp".
    /// </summary>
    public enum Platform
    {
        Android  = 0,
        Desktop  = 1,
        iOS      = 2,
        Windows  = 3,
        WinPhone = 4,
        UWP      = 5,
    }


    public enum TrackRecordingStatus
    {
        NoTrack       = 0,
        ExistingTrack = 1,
        Recording     = 2,
        Paused        = 3,
    }
}
