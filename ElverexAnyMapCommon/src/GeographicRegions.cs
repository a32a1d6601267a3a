/*
 * Region codes. World is the code assumed when map source XML names no region, or names one that
 * is not known.
 */
namespace Elverex.AnyMap.Common
{
    public static class GeographicRegions
    {
        public const string Europe = "01";
        public const string World  = "00";
    }
}
