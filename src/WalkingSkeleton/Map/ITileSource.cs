/*
 * Describes a tile provider by id, cache namespace and attributions, and builds per-tile requests.
 */
using System.Collections.Generic;

namespace WalkingSkeleton.Map
{
    public interface ITileSource
    {
        string Id { get; }
        string CacheNamespace { get; }
        IReadOnlyList<MapAttribution> Attributions { get; }
        MapTileRequest CreateRequest(MapTileId tile);
    }
}
