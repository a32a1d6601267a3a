/*
 * Read-only totals for a recorded track: altitude gained and lost, total distance, recorded time,
 * and its GPX segments.
 */
using System.Collections.Generic;

namespace Elverex.AnyMap
{
    public interface ITrackSummary
    {
        double AltitudeGained { get; }
        double AltitudeLost { get; }
        double DistanceTotal { get; }
        List<GpxTrackSegment> Segments { get; }
        double TimeRecorded { get; }
    }
}
