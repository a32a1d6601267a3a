/*
 * Event data saying whether the GPS and network location providers are available; the constructor
 * sets both values once.
 */
using System;

namespace Elverex.AnyMap.Droid
{
  /// <summary>
  /// Which location providers are on.
  /// </summary>
  public class LocationStatusEventArgs : EventArgs
  {
    public LocationStatusEventArgs(bool gpsAvailable, bool networkAvailable)
    {
      GpsAvailable = gpsAvailable;
      NetworkAvailable = networkAvailable;
    }

    public bool GpsAvailable { get; private set; }
    public bool NetworkAvailable { get; private set; }
  }
}
