namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// A region a map source covers (codes in GeographicRegions) and where a map of it starts.
    /// </summary>
    public class GeographicRegion
    {
        public GeographicRegion(string code, double defaultLatitude, double defaultLongitude)
        {
            Code = code;
            DefaultLatitude = defaultLatitude;
            DefaultLongitude = defaultLongitude;
        }

        public string Code { get; private set; }
        public double DefaultLatitude { get; private set; }
        public double DefaultLongitude { get; private set; }
    }
}
