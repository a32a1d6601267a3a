/*
 * Interfaces the platform layer implements for the shared code: app-wide data, platform services
 * such as permissions and location tracking, user settings, the current map, script calls and
 * track summaries. Shared code reads GeographicRegions, Settings, Platform and PlatformVersion
 * through App.Current, and IAppDataService declares these members.
 */
using System;


namespace Elverex.AnyMap.Common
{
    public interface IAppDataService
    {
        #region --> Properties <--

        IMap CurrentMap { get; }
        MapExtent CurrentMapExtent { get; set; }
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GpxRoute>> CurrentRoutes { get; }
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GpxTrack>> CurrentTracks { get; }
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GpxWaypoint>> CurrentWaypoints { get; }
        /// <summary>
        /// ReadMapSource matches region codes against this list and falls back to the entry whose
        /// Code is GeographicRegions.World.
        /// </summary>
        System.Collections.Generic.List<GeographicRegion> GeographicRegions { get; }
        LocationTracker LocationTracker { get; }
        System.Collections.Generic.Dictionary<string, MapProjection> Projections { get; }
        double MapWidth { get; }
        Platform Platform { get; } 
        IAppPlatformService PlatformService { get; }
        /// <summary>
        /// ResourceFile.GetHtmlContent parses this with int.Parse when Platform is Android, so on
        /// Android it must be a whole number.
        /// </summary>
        string PlatformVersion { get; }
        IAppSettingsService Settings { get; }
        TrackRecorder TrackRecorder { get; }

        #endregion
    }


    public interface IAppPlatformService
    {
        #region --> Public Methods <--

        bool PermissionGranted(Permissions permission);
        void StartCurrentLocationTrack(LocationTracker tracker, int interval, int movementThreshold);
        void StopCurrentLocationTrack(LocationTracker tracker);
        void StartRecordingService();
        void StopRecordingService();
        #endregion
    }


    public interface IAppSettingsService
    {
        #region --> Properties <--

        string BingMapsKey { get; }
        string Culture { get; }
        DisplayUnits DisplayUnits { get; }
        GpxTrackColour GpxTrackColour { get; }
        int GpxTrackWidth { get; }
        string LinzMapsKey { get; }
        int LocationMovementThreshold { get; }
        int LocationUpdateInterval { get; }
        /// <summary>
        /// Passed to MapUtility.GetViewportMetaDataContent to fill a page's {viewport} placeholder.
        /// </summary>
        double MapViewportScale { get; }
        int RecordTrackInterval { get; }

        #endregion
    }


    public interface IMap
    {
        #region --> Properties <--

        bool IsOffline { get; }
        string Name { get; }
        MapSource Source { get; }

        #endregion
    }


    public interface IScriptInvoker
    {
        #region --> Public Methods <--

        void InvokeScript(string name, params String[] parameters);

        #endregion
    }


    public interface ITrackSummary
    {
        #region --> Properties <--

        double AltitudeGained { get; }
        double AltitudeLost { get; }
        double DistanceTotal { get; }
        System.Collections.Generic.List<GpxTrackSegment> Segments { get; }
        double TimeRecorded { get; }

        #endregion
    }
}
