using System.Globalization;

namespace Elverex.AnyMap.Common
{
    public static class MapUtility
    {
        /// <summary>
        /// The content of the map page's viewport meta tag; scale 1.25 shows the map at 125%.
        /// </summary>
        public static string GetViewportMetaDataContent(double scale)
        {
            var s = scale.ToString(CultureInfo.InvariantCulture);
            return "width=device-width, initial-scale=" + s + ", minimum-scale=" + s + ", maximum-scale=" + s + ", user-scalable=no";
        }
    }
}
