/*
 * Converts WGS84 latitude and longitude in degrees to spherical Web Mercator metres, and measures
 * great-circle distance in metres, both on a sphere whose radius is WGS84_a.
 */
using System;


namespace Elverex.AnyMap.Common
{
	public static class WebMercator
	{
        #region --> Private Constants <--

        private const double WGS84_a = 6378137.0;
        private const double WGS84_a_half = 3189068.5;
        private const double RAD2DEG = 57.29577951308232;
        private const double DEG2RAD = 0.017453292519943295;

        #endregion
        #region --> Public Static Methods <--

        /// <summary>
        /// Haversine formula. From (0,0) to (0,1), dLambda is 0.0174533 rad, a is sin²(dLambda/2)
        /// and c comes back to 0.0174533, so 6378137 × c ≈ 111,319 m.
        /// </summary>
        public static double Haversine(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            var phi1 = latitude1 * DEG2RAD;
            var phi2 = latitude2 * DEG2RAD;

            var dPhi = (latitude2 - latitude1) * DEG2RAD;
            var dLambda = (longitude2 - longitude1) * DEG2RAD;

            var a = Math.Sin(dPhi / 2.0) * Math.Sin(dPhi / 2.0) +
                    Math.Cos(phi1) * Math.Cos(phi2) *
                    Math.Sin(dLambda / 2.0) * Math.Sin(dLambda / 2.0);

            var c = 2.0 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1.0 - a));

            return WGS84_a * c;
        }


        public static void FromGeographic(double latitude, double longitude, out double mercatorX, out double mercatorY)
        {
            // Any coordinate out of range yields (0, 0), the same output as the valid point at
            // latitude 0, longitude 0.
            if (Math.Abs(longitude) > 180.0 || Math.Abs(latitude) > 90.0)
            {
                mercatorX = 0.0;
                mercatorY = 0.0;
                return;
            }

            var x = longitude * DEG2RAD;
            var y = latitude * DEG2RAD;

            mercatorX = WGS84_a * x;
            // Half the radius times ln((1+sin φ)/(1−sin φ)) equals the radius times ln(tan(π/4 +
            // φ/2)). Latitude 0 gives y = 0, and longitude 180 gives x ≈ 20,037,508 m.
            mercatorY = WGS84_a_half * Math.Log((1.0 + Math.Sin(y)) / (1.0 - Math.Sin(y)));
        }

        #endregion
    }
}
