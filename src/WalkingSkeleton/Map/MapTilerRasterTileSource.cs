/*
 * Builds download requests for raster map tiles of one style and revision, and reports the fixed
 * credits to show with them. The constructor checks and stores the server, style, revision and key
 * once. After that, CacheNamespace and CreateRequest only format those stored values. An instance
 * therefore never changes, and every tile URL it makes shares one server, style, key and revision.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WalkingSkeleton.Config;

namespace WalkingSkeleton.Map
{
    /// <summary>
    /// Keyed raster tiles of one map style: {tile server}/{style}/{z}/{x}/{y}.png?key=…&amp;v=…
    /// The tile server's address comes from the active environment's settings unless one is given.
    /// </summary>
    public sealed class MapTilerRasterTileSource : ITileSource
    {
        private static readonly IReadOnlyList<MapAttribution> Credits = new[]
        {
            new MapAttribution("© MapTiler", "https://www.maptiler.com/copyright/"),
            new MapAttribution("© OpenStreetMap contributors", "https://www.openstreetmap.org/copyright"),
        };

        private readonly string _tileServerUrl;
        private readonly string _mapStyleId;
        private readonly int _styleRevision;
        private readonly string _apiKey;
        private readonly string _userAgent;

        public MapTilerRasterTileSource(string mapStyleId, int styleRevision, string apiKey, string userAgent, string tileServerUrl = null)
        {
            // An explicit server wins; otherwise the active environment's setting is used. With no
            // active environment the result is null, which fails the check below.
            tileServerUrl = tileServerUrl ?? EnvironmentSelector.Active?.mapTileServerUrl;
            if (!Uri.TryCreate(tileServerUrl, UriKind.Absolute, out Uri server) ||
                (server.Scheme != Uri.UriSchemeHttp && server.Scheme != Uri.UriSchemeHttps))
            {
                throw new ArgumentException("The map tile server must be an http or https address.", nameof(tileServerUrl));
            }

            // The style id becomes a path segment.
            if (string.IsNullOrWhiteSpace(mapStyleId) || Uri.EscapeDataString(mapStyleId) != mapStyleId)
            {
                // A name that escaping would change, such as one holding a space or a slash, is
                // rejected, which lets CreateRequest insert it unescaped.
                throw new ArgumentException("The map style id must be a plain, non-empty name.", nameof(mapStyleId));
            }

            // The revision feeds both the cache namespace and the v query value, and must be at
            // least 1.
            if (styleRevision < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(styleRevision), "The map style revision must be positive.");
            }

            // Only the key has to be non-blank; userAgent is stored as given, null included.
            if (string.IsNullOrWhiteSpace(apiKey))
            {
                throw new ArgumentException("A map access key is required.", nameof(apiKey));
            }

            // Trailing slashes are dropped so the '/' in the URL format never produces a double
            // slash.
            _tileServerUrl = tileServerUrl.TrimEnd('/');
            _mapStyleId = mapStyleId;
            _styleRevision = styleRevision;
            _apiKey = apiKey;
            _userAgent = userAgent;
        }

        public string Id { get { return "maptiler-raster"; } }

        // A new style or revision starts a new disk cache, so restyled tiles are never mixed with old ones.
        public string CacheNamespace
        {
            // For style streets at revision 3 this gives maptiler-raster/streets/r3.
            get { return string.Format(CultureInfo.InvariantCulture, "{0}/{1}/r{2}", Id, _mapStyleId, _styleRevision); }
        }

        public IReadOnlyList<MapAttribution> Attributions { get { return Credits; } }

        public MapTileRequest CreateRequest(MapTileId tile)
        {
            // The key is escaped because it lands in the query string. For tile zoom 5, x 17, y 10
            // of style streets at revision 3, the URL ends in /streets/5/17/10.png?key=…&v=3.
            string url = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}/{3}/{4}.png?key={5}&v={6}",
                _tileServerUrl, _mapStyleId, tile.Zoom, tile.X, tile.Y, Uri.EscapeDataString(_apiKey), _styleRevision);
            return new MapTileRequest(url, _userAgent);
        }
    }
}
