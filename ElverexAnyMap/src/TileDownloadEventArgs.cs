/*
 * Event data pairing a tile with a map file, both set by the constructor and replaceable
 * afterwards.
 */
using System;

namespace Elverex.AnyMap {

    public class TileDownloadEventArgs : EventArgs {
        public TileDownloadEventArgs(MapTile tile, MapFile mapFile) {
            Tile = tile;
            MapFile = mapFile;
        }

        public MapFile MapFile {
            get;
            set;
        }

        public MapTile Tile {
            get;
            set;
        }
    }
}
