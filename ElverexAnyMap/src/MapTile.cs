/*
 * Identifies one map tile by column, row and zoom together with its quad key. Either constructor
 * derives the missing form, so all four values always describe the same tile.
 */
using Microsoft.MapPoint;

namespace Elverex.AnyMap {
    public class MapTile {
        public MapTile(int x, int y, int z) {
            X = x;
            Y = y;
            Z = z;
            QuadKey = TileSystem.TileXYToQuadKey(x, y, z);
        }

        public MapTile(string quadKey) {
            int x, y, z;
            TileSystem.QuadKeyToTileXY(quadKey, out x, out y, out z);
            X = x;
            Y = y;
            Z = z;
            QuadKey = quadKey;
        }

        public string QuadKey {
            get;
            private set;
        }

        public int X {
            get;
            private set;
        }

        public int Y {
            get;
            private set;
        }

        public int Z {
            get;
            private set;
        }
    }
}
