/*
 * Describes a WMS service's coordinate reference system and protocol version, with a shared static
 * instance that holds the default settings.
 */
namespace Elverex.AnyMap
{
    public class WmsService
    {
        public const string DefaultCrs = "EPSG:4326";
        public const string DefaultVersion = "1.3.0";

        static WmsService()
        {
            Default = new WmsService();
        }

        public WmsService()
        {
            Crs = DefaultCrs;
            Version = DefaultVersion;
        }

        #region Properties

        public static WmsService Default { get; private set; }

        public string Crs { get; set; }

        /// <summary>
        /// Percent-encodes only the colons, so EPSG:4326 becomes EPSG%3A4326.
        /// </summary>
        public string EncodedCrs { get { return Crs.Replace(":", "%3A"); } }

        /// <summary>
        /// True only when both settings still equal the default constants.
        /// </summary>
        public bool IsDefault { get { return Crs == DefaultCrs && Version == DefaultVersion; } }

        public string Version { get; set; }

        #endregion
    }
}
