using System;

namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// Platform compass: Bind first, then start and stop the sensor readings.
    /// </summary>
    public interface IMagnetometerService : IDisposable
    {
        void Bind(Magnetometer magnetometer);
        void StartOrientationTrack(bool adjustForScreenRotation);
        void StopOrientationTrack();
    }
}
