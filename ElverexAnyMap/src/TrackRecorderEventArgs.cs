/*
 * Carries one recorded track point, fixed at construction since its setter is private.
 */
namespace Elverex.AnyMap {
    public class TrackRecorderEventArgs {
        public TrackRecorderEventArgs(GpxWaypoint trackPoint) {
            TrackPoint = trackPoint;
        }

        public GpxWaypoint TrackPoint {
            get;
            private set;
        }
    }
}
