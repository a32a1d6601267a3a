/*
 * Three ways of writing coordinates: decimal degrees, degrees-minutes-seconds, or degrees-minutes.
 */
namespace Elverex.AnyMap
{
    public enum CoordinateFormats
    {
        Degrees,
        DegreesMinutesSeconds,
        DegreesMinutes
    }
}
