/*
 * File names of the map marker images for the current location, a waypoint and adding a waypoint.
 */
namespace Elverex.AnyMap.Common
{
    public static class MapImages
    {
        public const string CurrentLocation = "CurrentLocation.png";
        public const string Waypoint        = "waypoint-black.png";
        public const string AddWaypoint     = "add-waypoint-black.png";
    }
}
