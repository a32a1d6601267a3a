using System;

namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// Receives the compass bearing from the platform's IMagnetometerService.
    /// </summary>
    public class Magnetometer
    {
        public event EventHandler BearingChanged;

        /// <summary>
        /// Degrees from -180 to 180, 0 being north.
        /// </summary>
        public float Bearing { get; private set; }

        public void OnBearingChanged(float bearing)
        {
            Bearing = bearing;
            BearingChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
