using System;
using Elverex.AnyMap.Common;

namespace Elverex.AnyMap.Droid
{
  /// <summary>
  /// A location fix from GeoLocationListener; speed in metres per second when known.
  /// </summary>
  public class LocationEventArgs : EventArgs
  {
    public LocationEventArgs(Location location, double? speed)
    {
      Location = location;
      Speed = speed;
    }

    public Location Location { get; private set; }
    public double? Speed { get; private set; }
  }
}
