/*
 * Kinds of map source: WMS image, WMS tile, or XYZ tile.
 */
namespace Elverex.AnyMap
{
    public enum MapSourceType
    {
        ImageWMS,
        TileWMS,
        XYZ
    }
}
