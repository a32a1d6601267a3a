/*
 * State of an offline map: corrupt, download errored, paused or running, or ready.
 */
namespace Elverex.AnyMap
{
    public enum OfflineMapState
    {
        Corrupt,
        DownloadErrored,
        DownloadPaused,
        DownloadRunning,
        Ready
    }
}
