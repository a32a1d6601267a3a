/*
 * Turns accelerometer and magnetic-field readings into a compass bearing in degrees and passes it
 * to the bound Magnetometer. Bind must run first, because it fetches the sensor manager and
 * allocates the matrix buffers. StartOrientationTrack registers this listener for both sensors at
 * UI rate. Each reading updates the latest vector for its sensor; once both sensors have reported,
 * the bearing is computed from the rotation matrix, smoothed, optionally turned by the screen
 * rotation, brought back into about -180..180 and reported. StopOrientationTrack unregisters this
 * listener from every sensor.
 */
using System;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Elverex.AnyMap.Common;

namespace Elverex.AnyMap.Droid
{
  class MagnetometerService : Java.Lang.Object, IMagnetometerService, ISensorEventListener
  {
    private Magnetometer _magnetometer;
    private SensorManager _sensorManager;
    private float[] _accelerometerValues;
    private float[] _magnetometerValues;
    private float[] _rotationMatrix;
    private float[] _orientationValues;

    /// <summary>
    /// Static, so the smoothed bearing is shared by all instances and survives Stop and Start. A
    /// new track therefore starts smoothing from the previous bearing.
    /// </summary>
    private static float _lastBearing;
    private bool _adjustForScreenRotation;
    private Display _display;

    void IDisposable.Dispose()
    {
    }

    void IMagnetometerService.Bind(Magnetometer magnetometer)
    {
      _magnetometer = magnetometer;
      _sensorManager = (SensorManager)MainActivity.Current.GetSystemService(Context.SensorService);
      _rotationMatrix = new float[9];
      _orientationValues = new float[3];
    }

    void IMagnetometerService.StartOrientationTrack(bool adjustForScreenRotation)
    {
      // The assignment both stores the flag and tests it. The display is fetched only when
      // adjustment is on, and _display is read only in that case.
      if (_adjustForScreenRotation = adjustForScreenRotation)
      {
        _display = MainActivity.Current.WindowManager.DefaultDisplay;
      }
      Sensor accelerometer = _sensorManager.GetDefaultSensor(SensorType.Accelerometer);
      Sensor magnetometer = _sensorManager.GetDefaultSensor(SensorType.MagneticField);
      _sensorManager.RegisterListener(this, accelerometer, SensorDelay.Ui);
      _sensorManager.RegisterListener(this, magnetometer, SensorDelay.Ui);
    }

    void IMagnetometerService.StopOrientationTrack()
    {
      _sensorManager.UnregisterListener(this);
    }

    /// <summary>
    /// Changes in sensor accuracy are ignored.
    /// </summary>
    void ISensorEventListener.OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy) { }

    void ISensorEventListener.OnSensorChanged(SensorEvent e)
    {
      if (e.Sensor.Type == SensorType.Accelerometer)
      {
        // The vectors are created lazily, so null means that this sensor has not reported yet; the
        // check below waits until both have reported.
        if (_accelerometerValues == null)
        {
          _accelerometerValues = new float[3];
        }
        _accelerometerValues[0] = e.Values[0];
        _accelerometerValues[1] = e.Values[1];
        _accelerometerValues[2] = e.Values[2];
      }
      if (e.Sensor.Type == SensorType.MagneticField)
      {
        if (_magnetometerValues == null)
        {
          _magnetometerValues = new float[3];
        }
        _magnetometerValues[0] = e.Values[0];
        _magnetometerValues[1] = e.Values[1];
        _magnetometerValues[2] = e.Values[2];
      }
      if (_accelerometerValues != null && _magnetometerValues != null)
      {
        // The inclination matrix is not needed, so null is passed. GetOrientation puts the azimuth
        // in radians at index 0, which is converted to degrees here.
        SensorManager.GetRotationMatrix(_rotationMatrix, null, _accelerometerValues, _magnetometerValues);
        SensorManager.GetOrientation(_rotationMatrix, _orientationValues);
        float bearing = _orientationValues[0] * (float)(180 / Math.PI);

        // Low-pass filter to suppress instrument noise, 0.25 factor works for most places
        if (_lastBearing < 0 && bearing > 0 && bearing - _lastBearing > 180)
        {
          // Unwraps across the ±180 seam before averaging. For example, with a last bearing of
          // -170 and a new bearing of 170, the gap of 340 exceeds 180, so the new bearing becomes
          // -190 and the average is (-510 - 190) / 4 = -175 instead of a wrong value near 0.
          bearing -= 360;
        }
        else if (_lastBearing > 0 && bearing < 0 && _lastBearing - bearing > 180)
        {
          bearing += 360;
        }
        // Each reading moves the bearing a quarter of the way toward the new value. For example,
        // last 0 and new 40 give 10.
        bearing = (_lastBearing * 3 + bearing) / 4;
        if (bearing > 180)
        {
          // Wraps back into range. For example, 190 gives (370 % 360) - 180 = -170. For -190, the
          // C# remainder keeps the sign: (-370 % 360) + 180 = 170.
          bearing = (bearing + 180) % 360 - 180;
        }
        else if (bearing < -180)
        {
          bearing = (bearing - 180) % 360 + 180;
        }
        _lastBearing = bearing;

        // The stored smoothed value excludes the screen rotation, so a rotation change does not
        // get smoothed in as if the device had turned.
        if (_adjustForScreenRotation)
        {
          // Rotation0 adds nothing.
          switch (_display.Rotation)
          {
            case SurfaceOrientation.Rotation90:
              bearing += 90;
              break;
            case SurfaceOrientation.Rotation180:
              bearing += 180;
              break;
            case SurfaceOrientation.Rotation270:
              bearing += 270;
              break;
          }
        }
        // Adding up to 270 can push the bearing past 180 again. For example, 100 + 270 = 370 gives
        // (550 % 360) - 180 = 10.
        if (bearing > 180)
        {
          bearing = (bearing + 180) % 360 - 180;
        }
        else if (bearing < -180)
        {
          bearing = (bearing - 180) % 360 + 180;
        }
        _magnetometer.OnBearingChanged(bearing);
      }
    }
  }
}
