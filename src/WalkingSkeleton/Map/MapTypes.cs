/*
 * Small immutable holders the map code passes around: geographic and projected coordinates, a tile
 * address, a download request, a credit line, a cached tile with its validators, and the
 * renderer's configuration. Only the configuration checks its input; the others store whatever
 * they are given.
 */
using System;

namespace WalkingSkeleton.Map
{
    /// <summary>
    /// Latitude and longitude are stored as given, with no range check or wrapping.
    /// </summary>
    public readonly struct GeoCoordinate
    {
        public GeoCoordinate(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    /// <summary>
    /// Tile units at a zoom: both axes run from 0 to 2^z, y grows southward.
    /// </summary>
    public readonly struct ProjectedCoordinate
    {
        public ProjectedCoordinate(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }

    /// <summary>
    /// Zoom, X and Y are stored unchecked. Keeping X and Y within 0 to 2^zoom - 1 is up to whoever
    /// builds the id.
    /// </summary>
    public readonly struct MapTileId
    {
        public MapTileId(int zoom, int x, int y) { Zoom = zoom; X = x; Y = y; }
        public int Zoom { get; }
        public int X { get; }
        public int Y { get; }
    }

    public sealed class MapTileRequest
    {
        public MapTileRequest(string url, string userAgent) { Url = url; UserAgent = userAgent; }
        public string Url { get; }
        public string UserAgent { get; }
    }

    public sealed class MapAttribution
    {
        public MapAttribution(string label, string url) { Label = label; Url = url; }
        public string Label { get; }
        public string Url { get; }
    }

    /// <summary>
    /// A tile read from the disk cache, with the validators for a conditional request.
    /// </summary>
    public readonly struct TileCacheEntry
    {
        public TileCacheEntry(byte[] data, bool isFresh, string entityTag, string lastModified)
        {
            // Data keeps the caller's array itself, not a copy, so later changes to that array
            // show through this entry.
            Data = data; IsFresh = isFresh; EntityTag = entityTag; LastModified = lastModified;
        }
        public byte[] Data { get; }
        public bool IsFresh { get; }
        public string EntityTag { get; }
        public string LastModified { get; }
    }

    public sealed class MapRendererConfiguration
    {
        public MapRendererConfiguration(ITileSource tileSource, long diskCacheLimitBytes)
        {
            // The size is checked before the source, so when both are wrong the size error is the
            // one thrown; any limit of 1 byte or more is accepted.
            if (diskCacheLimitBytes < 1) throw new ArgumentOutOfRangeException(nameof(diskCacheLimitBytes), "The map cache size must be positive.");
            TileSource = tileSource ?? throw new ArgumentNullException(nameof(tileSource));
            DiskCacheLimitBytes = diskCacheLimitBytes;
        }
        public ITileSource TileSource { get; }
        public long DiskCacheLimitBytes { get; }
    }
}
