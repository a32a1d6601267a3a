/*
 * Turns tile coordinates into download URLs for one map source. Setting UrlTemplate runs
 * PreProcessUrlTemplate, which substitutes the keys and expands a mirror pattern into one format
 * string per mirror. GetUrl hands these strings out in turn and fills in x, y and z, a quad key or
 * a WMS bounding box. With ZoomRanges set, GetUrl delegates to the MapZoomRange covering the zoom,
 * and each range builds its templates through this source's PreProcessUrlTemplate.
 */
using System;
using System.Net.Http;
using Microsoft.MapPoint;

namespace Elverex.AnyMap {
    public class MapSource : IMap {
        public MapSource() {
            BingMapsKey = App.Current.Settings.BingMapsKey;
            LinzMapsKey = App.Current.Settings.LinzMapsKey;
            Type = MapSourceType.XYZ;
        }

        bool IMap.IsOffline {
            get { return false; }
        }

        string IMap.Name {
            get { return Name; }
        }

        MapSource IMap.Source {
            get { return this; }
        }

        /// <summary>
        /// Gives the zoom a quarter of the way from minZoom to maxZoom, rounded down: for 0 and 18,
        /// (0 + 18) / 4 = 4.
        /// </summary>
        public static int GetBestDefaultZoom(int minZoom, int maxZoom) {
            return (minZoom * 3 + maxZoom) / 4;
        }

        /// <summary>
        /// Raises minZoom by one first unless it has already reached maxZoom: for 0 and 18, (3 +
        /// 18) / 4 = 5.
        /// </summary>
        public static int GetBestDefaultZoom2(int minZoom, int maxZoom) {
            return GetBestDefaultZoom(minZoom < maxZoom ? minZoom + 1 : minZoom, maxZoom);
        }

        public string AuthorizedUrlTemplate {
            get { return _authorizedUrlTemplate; }
        }

        public string BingMapsKey { get; set; }

        public bool BingMapsTransactionStarted { get; set; }

        /// <summary>
        /// The keys are set ahead of UrlTemplate in the initializer, so the clone's templates are
        /// built with this source's keys and not the app settings. A template given only through
        /// OverrideUrlTemplate is not carried over.
        /// </summary>
        public MapSource Clone() {
            var result = new MapSource {
                BingMapsKey = BingMapsKey,
                DefaultLatitude = DefaultLatitude,
                DefaultLongitude = DefaultLongitude,
                DefaultZoom = DefaultZoom,
                LinzMapsKey = LinzMapsKey,
                MaxZoom = MaxZoom,
                MinZoom = MinZoom,
                Name = Name,
                Region = Region,
                UrlTemplate = UrlTemplate,
                Type = Type,
                Description = Description,
                Extent = Extent,
                MinVersion = MinVersion,
                WebSiteUrl = WebSiteUrl
            };
            if (ZoomRanges?.Count > 0) {
                result.ZoomRanges = new System.Collections.Generic.List<MapZoomRange>();
                foreach (var zoomRange in ZoomRanges) {
                    // Setting SourceType to a WMS type here creates the WmsService of r, which
                    // then receives the copied CRS and version.
                    var r = new MapZoomRange(result) {
                        MaxZoom = zoomRange.MaxZoom,
                        MinZoom = zoomRange.MinZoom,
                        UrlTemplate = zoomRange.UrlTemplate,
                        SourceType = zoomRange.SourceType
                    };
                    if (zoomRange.WmsService != null) {
                        r.WmsService.Crs = zoomRange.WmsService.Crs;
                        r.WmsService.Version = zoomRange.WmsService.Version;
                    }

                    result.ZoomRanges.Add(r);
                }
            }
            return result;
        }

        public double? DefaultLatitude { get; set; }

        public double? DefaultLongitude { get; set; }

        public int? DefaultZoom { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Region must be non-null when DefaultLatitude is unset, and the longitude below works the
        /// same way.
        /// </summary>
        public double EffectiveDefaultLatitude {
            get { return DefaultLatitude ?? Region.DefaultLatitude; }
        }

        public double EffectiveDefaultLongitude {
            get { return DefaultLongitude ?? Region.DefaultLongitude; }
        }

        public int EffectiveDefaultZoom {
            get { return DefaultZoom ?? GetBestDefaultZoom(MinZoom, MaxZoom); }
        }

        public Extent Extent { get; set; }

        private const double DEFAULT_LATITUDE = 47.0;

        private const double DEFAULT_LONGITUDE = 12.0;


        public string GetUrl(MapTile tile) {
            return GetUrl(tile.X, tile.Y, tile.Z);
        }

        /// <summary>
        /// The first range whose inclusive zoom span contains z wins; if none does, the result is
        /// an empty string.
        /// </summary>
        public string GetUrl(int x, int y, int z) {
            if (ZoomRanges?.Count > 0) {
                foreach (var zoomRange in ZoomRanges) {
                    if (z >= zoomRange.MinZoom  &&  z <= zoomRange.MaxZoom) {
                        return zoomRange.GetUrl(x, y, z);
                    }
                }
                return "";
            }

            // Mirrors are used in turn, so three templates give indices 0, 1, 2, 0 and so on. The
            // lock keeps concurrent callers apart, and it needs a template to have been set, since
            // locking a null array throws.
            int i;
            lock (_authorizedUrlTemplates) {
                i = _nextIndex++;
                if (_nextIndex == _authorizedUrlTemplates.Length)
                    _nextIndex = 0;
            }

            if (Type == MapSourceType.TileWMS || Type == MapSourceType.ImageWMS) {
                return GetWmsUrlForTile(WmsService.Default, _authorizedUrlTemplates[i], x, y, z);
            }

            if (_quadKeys) {
                // {q} became {0}, so the quad key fills that slot; x = 1, y = 0, z = 1 gives "1".
                return string.Format(_authorizedUrlTemplates[i], TileSystem.TileXYToQuadKey(x, y, z));
            }

            return string.Format(_authorizedUrlTemplates[i], x, y, z);
        }

        public bool IsBingMaps {
            get;
            private set;
        }

        public string LinzMapsKey { get; set; }

        public int MaxZoom { get; set; }

        public string MinVersion { get; set; }

        public int MinZoom { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The UrlTemplate property keeps its earlier value, and IsBingMaps is still computed from
        /// that value.
        /// </summary>
        public void OverrideUrlTemplate(string urlTemplate) {
            PreProcessUrlTemplate(urlTemplate, out _quadKeys, out _authorizedUrlTemplate, out _authorizedUrlTemplates);
            _nextIndex = 0;
        }

        public GeographicRegion Region { get; set; }

        public MapSourceType Type { get; set; }

        public string UrlTemplate {
            get { return _urlTemplate; }
            set {
                _urlTemplate = value;
                PreProcessUrlTemplate(value, out _quadKeys, out _authorizedUrlTemplate, out _authorizedUrlTemplates);
                // The turns start again with the first mirror of the new templates.
                _nextIndex = 0;
            }
        }

        public string WebSiteUrl {
            get;
            set;
        }

        public System.Collections.Generic.List<MapZoomRange> ZoomRanges { get; set; }

        /// <summary>
        /// p0 is the tile's top-left pixel and p1 its bottom-right one: at z = 1, tile 0,0 spans
        /// longitude -180 to 0 and latitude 0 to about 85.05.
        /// </summary>
        internal string GetWmsUrlForTile(WmsService service, string url, int x, int y, int z) {
            int p0X, p0Y, p1X, p1Y;
            TileSystem.TileXYToPixelXY(x, y, out p0X, out p0Y);
            double p0Latitude, p0Longitude;
            TileSystem.PixelXYToLatLong(p0X, p0Y, z, out p0Latitude, out p0Longitude);
            TileSystem.TileXYToPixelXY(x + 1, y + 1, out p1X, out p1Y);
            double p1Latitude, p1Longitude;
            TileSystem.PixelXYToLatLong(p1X, p1Y, z, out p1Latitude, out p1Longitude);
            double easting0, northing0, easting1, northing1;
            // Corner 0 is the south-west corner and corner 1 the north-east corner; EPSG:3857
            // turns them into metres, and any other CRS keeps degrees.
            if (service.Crs == "EPSG:3857") {
                WebMercator.FromGeographic(p1Latitude, p0Longitude, out easting0, out northing0);
                WebMercator.FromGeographic(p0Latitude, p1Longitude, out easting1, out northing1);
            } else {
                easting0 = p0Longitude;
                northing0 = p1Latitude;
                easting1 = p1Longitude;
                northing1 = p0Latitude;
            }
            // WMS 1.1.1 orders the box as easting, northing; the 1.3.0 request below lists
            // each CRS's own axis order: northing first in EPSG:4326, easting first in EPSG:3857.
            if (service.Version == "1.1.1") {
                // The parameters follow an '&', so the URL must already hold a '?'. Any version
                // other than 1.1.1 gets the 1.3.0 form below.
                return string.Format("{0}&SERVICE=WMS&VERSION=1.1.1&REQUEST=GetMap&FORMAT=image%2Fpng&TRANSPARENT=true&SRS={1}&WIDTH=256&HEIGHT=256&BBOX={2}%2C{3}%2C{4}%2C{5}", url, service.EncodedCrs, Extensions.ToStringInvariant(easting0), Extensions.ToStringInvariant(northing0), Extensions.ToStringInvariant(easting1), Extensions.ToStringInvariant(northing1));
            }
            bool eastingFirst = service.Crs == "EPSG:3857";
            return string.Format("{0}&SERVICE=WMS&VERSION=1.3.0&REQUEST=GetMap&FORMAT=image%2Fpng&TRANSPARENT=true&CRS={1}&WIDTH=256&HEIGHT=256&BBOX={2}%2C{3}%2C{4}%2C{5}", url, service.EncodedCrs, Extensions.ToStringInvariant(eastingFirst ? easting0 : northing0), Extensions.ToStringInvariant(eastingFirst ? northing0 : easting0), Extensions.ToStringInvariant(eastingFirst ? easting1 : northing1), Extensions.ToStringInvariant(eastingFirst ? northing1 : easting1));
        }

        /// <summary>
        /// {q} also becomes {0}, so GetUrl fills it with a quad key, and {k} and {k2} take the two
        /// stored keys.
        /// </summary>
        internal void PreProcessUrlTemplate(string urlTemplate, out bool quadKeys,
            out string authorizedUrlTemplate, out string[] authorizedUrlTemplates) {
            quadKeys = urlTemplate.Contains("{q}");
            var url = urlTemplate
                .Replace("{x}", "{0}")
                .Replace("{y}", "{1}")
                .Replace("{z}", "{2}")
                .Replace("{q}", "{0}")
                .Replace("{k}", BingMapsKey)
                .Replace("{k2}", LinzMapsKey);
            // Only the first brace left after conversion is checked, so a pattern such as {a-c}
            // counts only when it comes before every other placeholder. It then yields one
            // template per letter, here a, b and c, up to ten in all. A reversed or wider pattern
            // stays in the single template.
            int i = url.IndexOf('{');
            if (i != -1 && i <= url.Length - 4 && url[i + 2] == '-') {
                char firstServer = url[i + 1];
                char lastServer = url[i + 3];
                if (firstServer <= lastServer &&
                    lastServer - firstServer < 10) {
                    authorizedUrlTemplates = new string[lastServer - firstServer + 1];
                    url = url.Substring(0, i) + "¬" + url.Substring(i + 5);
                    for (char letter = firstServer; letter <= lastServer; letter++) {
                        authorizedUrlTemplates[letter - firstServer] = url.Replace('¬', letter);
                    }
                } else {
                    authorizedUrlTemplates = new[] { url };
                }
            } else {
                authorizedUrlTemplates = new[] { url };
            }
            // Only the keys are substituted here; the other placeholders stay as written.
            authorizedUrlTemplate = urlTemplate.Replace("{k}", BingMapsKey).Replace("{k2}", LinzMapsKey);
            // Reads this source's UrlTemplate and not the argument, so calls from a MapZoomRange
            // also set the source's flag from the source's own template.
            IsBingMaps = UrlTemplate.Contains(".virtualearth.net/");
        }

        private string _urlTemplate;
        private string _authorizedUrlTemplate;
        private string[] _authorizedUrlTemplates;
        private int _nextIndex;
        private bool _quadKeys;
    }
}
