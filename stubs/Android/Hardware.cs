// Stand-in for Android.Hardware (Mono.Android): the sensor manager, sensors, sensor events and
// listeners. There are no sensors: the host or a test sends readings through SensorManager's
// stand-in control, and they reach the listeners registered for that sensor on the main thread.
// The maths Android provides (GetRotationMatrix, GetOrientation) is computed for real.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.Runtime;

namespace Android.Hardware
{
    public enum SensorType
    {
        Accelerometer = 1,
        MagneticField = 2,
        Orientation = 3,
        Gyroscope = 4,
        Light = 5,
        Pressure = 6,
        Proximity = 8,
        Gravity = 9,
        LinearAcceleration = 10,
        RotationVector = 11,
    }

    public enum SensorDelay
    {
        Fastest = 0,
        Game = 1,
        Ui = 2,
        Normal = 3,
    }

    public enum SensorStatus
    {
        NoContact = -1,
        Unreliable = 0,
        AccuracyLow = 1,
        AccuracyMedium = 2,
        AccuracyHigh = 3,
    }

    [Register("android/hardware/Sensor", DoNotGenerateAcw = true)]
    public sealed class Sensor : Java.Lang.Object
    {
        internal Sensor(SensorType type)
        {
            Type = type;
        }

        public SensorType Type { get; }

        public string Name => "Stand-in " + Type;

        public override string ToString() => Name;
    }

    [Register("android/hardware/SensorEvent", DoNotGenerateAcw = true)]
    public class SensorEvent : Java.Lang.Object
    {
        internal SensorEvent(Sensor sensor, float[] values)
        {
            Sensor = sensor;
            Values = Array.AsReadOnly(values);
            Timestamp = DateTime.UtcNow.Ticks * 100;
        }

        public Sensor Sensor { get; }

        public IList<float> Values { get; }

        public SensorStatus Accuracy { get; } = SensorStatus.AccuracyHigh;

        /// <summary>Nanoseconds.</summary>
        public long Timestamp { get; }
    }

    [Register("android/hardware/SensorEventListener", DoNotGenerateAcw = true)]
    public interface ISensorEventListener : IJavaObject
    {
        void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    [Register("android/hardware/SensorManager", DoNotGenerateAcw = true)]
    public class SensorManager : Java.Lang.Object
    {
        /// <summary>Standard gravity, m/s².</summary>
        public const float GravityEarth = 9.80665f;

        private readonly object _lock = new object();
        private readonly Dictionary<SensorType, Sensor> _sensors = new Dictionary<SensorType, Sensor>();
        private readonly List<(ISensorEventListener Listener, Sensor Sensor, SensorDelay Rate)> _registrations =
            new List<(ISensorEventListener, Sensor, SensorDelay)>();

        /// <summary>
        /// The sensor of that type, or null if the device has none: the accelerometer and the
        /// magnetic field sensor exist when the accelerometer and compass features are present;
        /// other types exist always.
        /// </summary>
        public Sensor GetDefaultSensor(SensorType type)
        {
            string feature = type == SensorType.Accelerometer ? PackageManager.FeatureSensorAccelerometer
                : type == SensorType.MagneticField ? PackageManager.FeatureSensorCompass
                : null;
            if (feature != null && !PackageManager.Instance.HasSystemFeature(feature))
            {
                return null;
            }
            lock (_lock)
            {
                if (!_sensors.TryGetValue(type, out Sensor sensor))
                {
                    sensor = new Sensor(type);
                    _sensors.Add(type, sensor);
                }
                return sensor;
            }
        }

        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
        {
            if (listener == null || sensor == null)
            {
                return false;
            }
            lock (_lock)
            {
                _registrations.RemoveAll(r => r.Listener == listener && r.Sensor == sensor);
                _registrations.Add((listener, sensor, rateUs));
            }
            return true;
        }

        public void UnregisterListener(ISensorEventListener listener)
        {
            lock (_lock)
            {
                _registrations.RemoveAll(r => r.Listener == listener);
            }
        }

        // Stand-in controls: playing the sensors.

        /// <summary>Stand-in control: the sensor types each registered listener listens to.</summary>
        public IReadOnlyList<(ISensorEventListener Listener, SensorType Type, SensorDelay Rate)> Registrations
        {
            get
            {
                lock (_lock)
                {
                    return _registrations.Select(r => (r.Listener, r.Sensor.Type, r.Rate)).ToArray();
                }
            }
        }

        /// <summary>
        /// Stand-in control: delivers a reading (e.g. x, y, z) of that sensor type to the listeners
        /// registered for it, as a SensorEvent on the main thread; returns how many were told.
        /// </summary>
        public int SendReading(SensorType type, params float[] values)
        {
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }
            (ISensorEventListener Listener, Sensor Sensor)[] targets;
            lock (_lock)
            {
                targets = _registrations.Where(r => r.Sensor.Type == type).Select(r => (r.Listener, r.Sensor)).ToArray();
            }
            MainThread.Run(() =>
            {
                foreach ((ISensorEventListener listener, Sensor sensor) in targets)
                {
                    listener.OnSensorChanged(new SensorEvent(sensor, (float[])values.Clone()));
                }
            });
            return targets.Length;
        }

        // The maths Android provides.

        /// <summary>
        /// Computes the rotation matrix R (device to world: rows east, north, up) and, if I is given,
        /// the inclination matrix, from gravity and geomagnetic vectors in device coordinates.
        /// R and I hold 9 (3x3) or 16 (4x4) floats. False, with nothing written, when the device is
        /// in free fall or the field is (nearly) parallel to gravity or zero.
        /// </summary>
        public static bool GetRotationMatrix(float[] R, float[] I, float[] gravity, float[] geomagnetic)
        {
            if (gravity == null || geomagnetic == null)
            {
                throw new ArgumentNullException(gravity == null ? nameof(gravity) : nameof(geomagnetic));
            }
            double ax = gravity[0], ay = gravity[1], az = gravity[2];
            double normSqA = ax * ax + ay * ay + az * az;
            // Less than a tenth of gravity: free fall, no "up" to go by.
            const double freeFallGravitySquared = 0.01 * GravityEarth * GravityEarth;
            if (normSqA < freeFallGravitySquared)
            {
                return false;
            }
            double ex = geomagnetic[0], ey = geomagnetic[1], ez = geomagnetic[2];
            // H = E x A points east.
            double hx = ey * az - ez * ay;
            double hy = ez * ax - ex * az;
            double hz = ex * ay - ey * ax;
            double normH = Math.Sqrt(hx * hx + hy * hy + hz * hz);
            if (normH < 0.1)
            {
                return false;
            }
            hx /= normH;
            hy /= normH;
            hz /= normH;
            double normA = Math.Sqrt(normSqA);
            ax /= normA;
            ay /= normA;
            az /= normA;
            // M = A x H points magnetic north, level with the ground.
            double mx = ay * hz - az * hy;
            double my = az * hx - ax * hz;
            double mz = ax * hy - ay * hx;

            if (R != null)
            {
                WriteMatrix(R, hx, hy, hz, mx, my, mz, ax, ay, az);
            }
            if (I != null)
            {
                // Inclination: the angle of the field below the horizon, as a rotation about east.
                double normE = Math.Sqrt(ex * ex + ey * ey + ez * ez);
                double c = (ex * mx + ey * my + ez * mz) / normE;
                double s = (ex * ax + ey * ay + ez * az) / normE;
                WriteMatrix(I, 1, 0, 0, 0, c, s, 0, -s, c);
            }
            return true;
        }

        /// <summary>
        /// Azimuth (about -z, 0 = magnetic north), pitch (about x) and roll (about y), in radians,
        /// from a rotation matrix of 9 or 16 floats, into values[0..2]; returns values.
        /// </summary>
        public static float[] GetOrientation(float[] R, float[] values)
        {
            if (R == null || values == null)
            {
                throw new ArgumentNullException(R == null ? nameof(R) : nameof(values));
            }
            if (R.Length == 9)
            {
                values[0] = (float)Math.Atan2(R[1], R[4]);
                values[1] = (float)Math.Asin(-R[7]);
                values[2] = (float)Math.Atan2(-R[6], R[8]);
            }
            else if (R.Length == 16)
            {
                values[0] = (float)Math.Atan2(R[1], R[5]);
                values[1] = (float)Math.Asin(-R[9]);
                values[2] = (float)Math.Atan2(-R[8], R[10]);
            }
            else
            {
                throw new ArgumentException("R must hold 9 or 16 floats", nameof(R));
            }
            return values;
        }

        private static void WriteMatrix(float[] m, double a0, double a1, double a2, double b0, double b1, double b2,
            double c0, double c1, double c2)
        {
            if (m.Length == 9)
            {
                m[0] = (float)a0; m[1] = (float)a1; m[2] = (float)a2;
                m[3] = (float)b0; m[4] = (float)b1; m[5] = (float)b2;
                m[6] = (float)c0; m[7] = (float)c1; m[8] = (float)c2;
            }
            else if (m.Length == 16)
            {
                m[0] = (float)a0; m[1] = (float)a1; m[2] = (float)a2; m[3] = 0;
                m[4] = (float)b0; m[5] = (float)b1; m[6] = (float)b2; m[7] = 0;
                m[8] = (float)c0; m[9] = (float)c1; m[10] = (float)c2; m[11] = 0;
                m[12] = 0; m[13] = 0; m[14] = 0; m[15] = 1;
            }
            else
            {
                throw new ArgumentException("A matrix must hold 9 or 16 floats");
            }
        }
    }
}
