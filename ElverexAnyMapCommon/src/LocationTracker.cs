using System;

namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// Receives location fixes and provider changes from the platform, keeps the latest and tells
    /// its listeners.
    /// </summary>
    public class LocationTracker
    {
        public event EventHandler LocationRetrieved;
        public event EventHandler LocationChanged;
        public event EventHandler StatusChanged;

        public Location Location { get; private set; }
        public double? Speed { get; private set; }
        public bool GpsAvailable { get; private set; }
        public bool NetworkAvailable { get; private set; }

        /// <summary>
        /// The answer to a one-shot request for the current location.
        /// </summary>
        public void OnLocationRetrieved(Location location)
        {
            Location = location;
            LocationRetrieved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A fix of a continuous track; speed in metres per second when known.
        /// </summary>
        public void OnLocationChanged(Location location, double? speed)
        {
            Location = location;
            Speed = speed;
            LocationChanged?.Invoke(this, EventArgs.Empty);
        }

        public void OnStatusChanged(bool gpsAvailable, bool networkAvailable)
        {
            GpsAvailable = gpsAvailable;
            NetworkAvailable = networkAvailable;
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
