// Stand-in for Microsoft.MapPoint.TileSystem: the tile, quad-key and pixel maths of the Web
// Mercator tile scheme (256-pixel tiles, level n is 2^n tiles wide), with the four methods that
// MapSource, MapTile and MapZoomRange call. Written from those callers.
using System;
using System.Text;

namespace Microsoft.MapPoint
{
    public static class TileSystem
    {
        private const int TileSize = 256;

        /// <summary>
        /// One digit per level, most significant level first: bit 0 of the digit is the X bit and
        /// bit 1 the Y bit of that level.
        /// </summary>
        public static string TileXYToQuadKey(int tileX, int tileY, int levelOfDetail)
        {
            var quadKey = new StringBuilder();
            for (int i = levelOfDetail; i > 0; i--)
            {
                int mask = 1 << (i - 1);
                int digit = ((tileX & mask) != 0 ? 1 : 0) + ((tileY & mask) != 0 ? 2 : 0);
                quadKey.Append((char)('0' + digit));
            }
            return quadKey.ToString();
        }

        /// <summary>
        /// The level is the key's length. A character other than 0 to 3 throws ArgumentException.
        /// </summary>
        public static void QuadKeyToTileXY(string quadKey, out int tileX, out int tileY, out int levelOfDetail)
        {
            tileX = tileY = 0;
            levelOfDetail = quadKey.Length;
            for (int i = levelOfDetail; i > 0; i--)
            {
                int mask = 1 << (i - 1);
                int digit = quadKey[levelOfDetail - i] - '0';
                if (digit < 0 || digit > 3)
                    throw new ArgumentException("Invalid quad key digit sequence.", nameof(quadKey));
                if ((digit & 1) != 0)
                    tileX |= mask;
                if ((digit & 2) != 0)
                    tileY |= mask;
            }
        }

        /// <summary>
        /// The pixel of the tile's top-left corner.
        /// </summary>
        public static void TileXYToPixelXY(int tileX, int tileY, out int pixelX, out int pixelY)
        {
            pixelX = tileX * TileSize;
            pixelY = tileY * TileSize;
        }

        /// <summary>
        /// Inverse Web Mercator: pixel (0, 0) is the north-west corner of the world at the level,
        /// and the map edge gives longitude 180 and latitude about -85.05. Pixels beyond the map
        /// are taken as its edge.
        /// </summary>
        public static void PixelXYToLatLong(int pixelX, int pixelY, int levelOfDetail, out double latitude, out double longitude)
        {
            double mapSize = (double)TileSize * (1L << levelOfDetail);
            double x = Math.Min(Math.Max(pixelX, 0), mapSize) / mapSize - 0.5;
            double y = 0.5 - Math.Min(Math.Max(pixelY, 0), mapSize) / mapSize;

            latitude = 90 - 360 * Math.Atan(Math.Exp(-y * 2 * Math.PI)) / Math.PI;
            longitude = 360 * x;
        }
    }
}
