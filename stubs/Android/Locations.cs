// Stand-in for Android.Locations (Mono.Android): the location manager, location fixes and
// listeners. There is no GPS: the host or a test plays it through LocationManager's stand-in
// controls (turn a provider on or off, send a fix or a status, read the registrations); each
// is passed to the listeners registered for that provider, on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2,
    }

    [Register("android/location/LocationProvider", DoNotGenerateAcw = true)]
    public class LocationProvider : Java.Lang.Object
    {
    }

    [Register("android/location/Location", DoNotGenerateAcw = true)]
    public class Location : Java.Lang.Object
    {
        private double _altitude;
        private float _bearing;
        private float _speed;

        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude
        {
            get => _altitude;
            set
            {
                _altitude = value;
                HasAltitude = true;
            }
        }

        public bool HasAltitude { get; private set; }

        public float Bearing
        {
            get => _bearing;
            set
            {
                _bearing = value;
                HasBearing = true;
            }
        }

        public bool HasBearing { get; private set; }

        /// <summary>Metres per second.</summary>
        public float Speed
        {
            get => _speed;
            set
            {
                _speed = value;
                HasSpeed = true;
            }
        }

        public bool HasSpeed { get; private set; }
    }

    [Register("android/location/LocationListener", DoNotGenerateAcw = true)]
    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
    }

    [Register("android/location/LocationManager", DoNotGenerateAcw = true)]
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";

        private readonly object _lock = new object();
        private readonly HashSet<string> _enabled = new HashSet<string> { GpsProvider, NetworkProvider, PassiveProvider };
        private readonly List<Registration> _registrations = new List<Registration>();

        public bool IsProviderEnabled(string provider)
        {
            lock (_lock)
            {
                return _enabled.Contains(provider);
            }
        }

        /// <summary>Registers the listener for the provider's fixes; again for the same provider replaces the earlier request.</summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            if (provider == null)
            {
                throw new ArgumentNullException(nameof(provider));
            }
            if (listener == null)
            {
                throw new ArgumentNullException(nameof(listener));
            }
            lock (_lock)
            {
                _registrations.RemoveAll(r => r.Listener == listener && r.Provider == provider);
                _registrations.Add(new Registration(provider, minTime, minDistance, listener));
            }
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (_lock)
            {
                _registrations.RemoveAll(r => r.Listener == listener);
            }
        }

        // Stand-in controls: playing the location hardware.

        /// <summary>Stand-in control: the current registrations, oldest first.</summary>
        public IReadOnlyList<Registration> Registrations
        {
            get
            {
                lock (_lock)
                {
                    return _registrations.ToArray();
                }
            }
        }

        /// <summary>
        /// Stand-in control: turns a provider on or off (all are on at start) and, if that changes
        /// it, tells the listeners registered for it (OnProviderEnabled/OnProviderDisabled).
        /// </summary>
        public void SetProviderEnabled(string provider, bool enabled)
        {
            bool changed;
            lock (_lock)
            {
                changed = enabled ? _enabled.Add(provider) : _enabled.Remove(provider);
            }
            if (changed)
            {
                Notify(provider, listener =>
                {
                    if (enabled)
                    {
                        listener.OnProviderEnabled(provider);
                    }
                    else
                    {
                        listener.OnProviderDisabled(provider);
                    }
                });
            }
        }

        /// <summary>
        /// Stand-in control: delivers a fix to the listeners registered for its provider
        /// (location.Provider, or gps if null); returns how many were told. A disabled provider
        /// delivers nothing.
        /// </summary>
        public int SendLocation(Location location)
        {
            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }
            string provider = location.Provider ?? GpsProvider;
            if (!IsProviderEnabled(provider))
            {
                return 0;
            }
            return Notify(provider, listener => listener.OnLocationChanged(location));
        }

        /// <summary>Stand-in control: builds a fix (altitude, bearing and speed only if given) and delivers it.</summary>
        public int SendLocation(string provider, double latitude, double longitude,
            double? altitude = null, float? bearing = null, float? speed = null)
        {
            var location = new Location(provider)
            {
                Latitude = latitude,
                Longitude = longitude,
            };
            if (altitude.HasValue)
            {
                location.Altitude = altitude.Value;
            }
            if (bearing.HasValue)
            {
                location.Bearing = bearing.Value;
            }
            if (speed.HasValue)
            {
                location.Speed = speed.Value;
            }
            return SendLocation(location);
        }

        /// <summary>Stand-in control: reports a provider's status change (OnStatusChanged) to its listeners.</summary>
        public int SendStatus(string provider, Availability status)
        {
            return Notify(provider, listener => listener.OnStatusChanged(provider, status, null));
        }

        private int Notify(string provider, Action<ILocationListener> call)
        {
            ILocationListener[] listeners;
            lock (_lock)
            {
                listeners = _registrations.Where(r => r.Provider == provider).Select(r => r.Listener).Distinct().ToArray();
            }
            MainThread.Run(() =>
            {
                foreach (ILocationListener listener in listeners)
                {
                    call(listener);
                }
            });
            return listeners.Length;
        }

        /// <summary>Stand-in: one RequestLocationUpdates registration.</summary>
        public sealed class Registration
        {
            internal Registration(string provider, long minTime, float minDistance, ILocationListener listener)
            {
                Provider = provider;
                MinTime = minTime;
                MinDistance = minDistance;
                Listener = listener;
            }

            public string Provider { get; }

            /// <summary>Milliseconds.</summary>
            public long MinTime { get; }

            /// <summary>Metres.</summary>
            public float MinDistance { get; }

            public ILocationListener Listener { get; }

            public override string ToString() =>
                FormattableString.Invariant($"{Provider} minTime={MinTime} minDistance={MinDistance} listener={Listener}");
        }
    }
}
