/*
 * Track recording state: no track, an existing track, recording, or paused.
 */
namespace Elverex.AnyMap
{
    public enum TrackRecordingStatus
    {
        NoTrack,
        ExistingTrack,
        Recording,
        Paused
    }
}
