/*
 * Supplies the URL template for one span of zoom levels of a MapSource, which consults it for
 * zooms inside MinZoom..MaxZoom. Its templates are built by the owning source's
 * PreProcessUrlTemplate, so they use that source's keys. GetUrl then works like the source's own:
 * mirrors in turn, then a WMS box, a quad key or x, y and z.
 */
using Microsoft.MapPoint;

namespace Elverex.AnyMap {
    public class MapZoomRange {
        public MapZoomRange(MapSource mapSource) {
            _mapSource = mapSource;
            SourceType = MapSourceType.XYZ;

        }

        public string AuthorizedUrlTemplate {
            get { return _authorizedUrlTemplate; }
        }

        public string GetUrl(int x, int y, int z) {
            int i;
            // Rotates through mirrors like MapSource.GetUrl, and UrlTemplate must be set first,
            // since locking a null array throws.
            lock (_authorizedUrlTemplates) {
                i = _nextIndex++;
                if (_nextIndex == _authorizedUrlTemplates.Length)
                    _nextIndex = 0;
            }

            if (SourceType == MapSourceType.TileWMS || SourceType == MapSourceType.ImageWMS) {
                return _mapSource.GetWmsUrlForTile(WmsService, _authorizedUrlTemplates[i], x, y, z);
            }

            if (_quadKeys) {
                return string.Format(_authorizedUrlTemplates[i], TileSystem.TileXYToQuadKey(x, y, z));
            }

            return string.Format(_authorizedUrlTemplates[i], x, y, z);
        }

        public int MaxZoom { get; set; }

        public int MinZoom { get; set; }

        public MapSourceType SourceType {
            get { return _sourceType; }
            set {
                _sourceType = value;
                // A WMS type keeps an existing service, so its CRS and version survive a switch
                // between TileWMS and ImageWMS. XYZ drops the service, and other types leave it as
                // is.
                if (_sourceType == MapSourceType.TileWMS || _sourceType == MapSourceType.ImageWMS) {
                    if (WmsService == null) {
                        WmsService = new WmsService();
                    }
                } else if (_sourceType == MapSourceType.XYZ) {
                    WmsService = null;
                }
            }
        }

        public string UrlTemplate {
            get { return _urlTemplate; }
            set {
                _urlTemplate = value;
                _mapSource.PreProcessUrlTemplate(value, out _quadKeys, out _authorizedUrlTemplate, out _authorizedUrlTemplates);
                _nextIndex = 0;
            }
        }

        public WmsService WmsService { get; private set; }
        private MapSource _mapSource;
        private MapSourceType _sourceType;
        private string _urlTemplate;
        private string _authorizedUrlTemplate;
        private string[] _authorizedUrlTemplates;
        private int _nextIndex;
        private bool _quadKeys;
    }
}
