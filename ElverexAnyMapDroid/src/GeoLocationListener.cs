/*
 * Wraps the Android location service so that callers get location fixes and provider availability
 * as .NET events. A caller sets MovementThreshold and ReportInterval, subscribes to the two
 * events, and then calls Start. Start reads which providers are enabled, raises one status event
 * and registers this object for updates from a single provider; Stop unregisters it. Android then
 * calls the interface methods, which convert each fix to the shared Location type and keep the two
 * availability flags current, raising the status event again after each provider change. Start,
 * Stop and OnLocationChanged run inside Guard.LogOnException, so exceptions there are logged
 * rather than thrown to the caller.
 */
using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Elverex.AnyMap.Common;

namespace Elverex.AnyMap.Droid
{
  class GeoLocationListener : Java.Lang.Object, ILocationListener
  {
    public delegate void LocationChangedHandler(object sender, LocationEventArgs e);
    public delegate void LocationStatusChangedHandler(object sender, LocationStatusEventArgs e);

    public event LocationChangedHandler LocationChanged;
    public event LocationStatusChangedHandler LocationStatusChanged;

    /// <summary>
    /// Passed as the minimum-distance argument of RequestLocationUpdates. Start reads it only once,
    /// so it must be set before Start; an unset value is 0.
    /// </summary>
    public int MovementThreshold { get; set; }
    /// <summary>
    /// Passed as the minimum-time argument of RequestLocationUpdates. Like MovementThreshold, it
    /// must be set before Start and is 0 if never set.
    /// </summary>
    public int ReportInterval { get; set; }

    private LocationManager _manager;
    /// <summary>
    /// These two flags are reported together in every status event, so a change to one provider is
    /// always sent with the last known state of the other.
    /// </summary>
    private bool _gpsAvailable = false;
    private bool _networkAvailable = false;

    /// <summary>
    /// GPS is preferred whenever it is enabled. The network provider is used only when GPS is off
    /// and gpsOnly is false, so with gpsOnly true and GPS disabled no updates are requested and
    /// only the status event informs the caller. Handlers must be attached before this call to
    /// receive that first status event.
    /// </summary>
    public void Start(bool gpsOnly)
    {
      Guard.LogOnException("GeoLocationListener.Start", () =>
      {
        // The manager is kept for Stop, which calls RemoveUpdates on it, so Stop has to follow a
        // Start.
        _manager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
        _gpsAvailable = _manager.IsProviderEnabled(LocationManager.GpsProvider);
        _networkAvailable = _manager.IsProviderEnabled(LocationManager.NetworkProvider);

        LocationStatusChanged?.Invoke(this, new LocationStatusEventArgs(_gpsAvailable, _networkAvailable));

        if (_gpsAvailable)
        {
          _manager.RequestLocationUpdates(LocationManager.GpsProvider, ReportInterval, MovementThreshold, this);
        }
        else if (_networkAvailable && !gpsOnly)
        {
          _manager.RequestLocationUpdates(LocationManager.NetworkProvider, ReportInterval, MovementThreshold, this);
        }
      });
    }

    public void Stop()
    {
      Guard.LogOnException("GeoLocationListener.Start", () =>
      {
        _manager.RemoveUpdates(this);
      });
    }

    #region ILocationListener

    void ILocationListener.OnLocationChanged(Android.Locations.Location location)
    {
      Guard.LogOnException("GeoLocationListener.Start", () =>
      {
        // Android marks optional fields with Has* flags. A missing value becomes null instead of
        // 0, so consumers can tell "not reported" apart from a real zero altitude, bearing or
        // speed.
        double? altitude = location.HasAltitude ? location.Altitude : (double?)null;
        double? bearing = location.HasBearing ? location.Bearing : (double?)null;
        double? speed = location.HasSpeed ? location.Speed : (double?)null;

        Log.Debug($"Location changed - sink: {LocationChanged != null}");

        // Coordinate takes longitude before latitude. Speed is carried in the event args beside
        // the Location rather than inside it.
        LocationChanged?.Invoke(this, new LocationEventArgs(
          new Elverex.AnyMap.Common.Location(
            new Coordinate(location.Longitude, location.Latitude),
            altitude, bearing), speed));
      });
    }

    #pragma warning disable RECS0137
    /// <summary>
    /// Only the GPS and network providers change a flag. Any other provider name still raises a
    /// status event, with both flags unchanged.
    /// </summary>
    void ILocationListener.OnProviderDisabled(string provider)
    {
      if (provider == LocationManager.GpsProvider)
      {
        _gpsAvailable = false;
      }
      else if (provider == LocationManager.NetworkProvider)
      {
        _networkAvailable = false;
      }
      LocationStatusChanged?.Invoke(this, new LocationStatusEventArgs(_gpsAvailable, _networkAvailable));
    }
#pragma warning restore RECS0137

#pragma warning disable RECS0137
    void ILocationListener.OnProviderEnabled(string provider)
    {
      if (provider == LocationManager.GpsProvider)
      {
        _gpsAvailable = true;
      }
      else if (provider == LocationManager.NetworkProvider)
      {
        _networkAvailable = true;
      }
      LocationStatusChanged?.Invoke(this, new LocationStatusEventArgs(_gpsAvailable, _networkAvailable));
    }
#pragma warning restore RECS0137

    /// <summary>
    /// A status of Available sets the provider's flag. Any other status clears it, so a temporary
    /// outage reports the provider as unavailable until it recovers.
    /// </summary>
    void ILocationListener.OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
    {
      if (provider == LocationManager.GpsProvider)
      {
        _gpsAvailable = status == Availability.Available;
      }
      else if (provider == LocationManager.NetworkProvider)
      {
        _networkAvailable = status == Availability.Available;
      }
      LocationStatusChanged?.Invoke(this, new LocationStatusEventArgs(_gpsAvailable, _networkAvailable));
    }

    #endregion
  }
}
