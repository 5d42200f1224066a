/*
 * Reports outstanding tile loads and whether the viewport is discovered and settled.
 */
namespace WalkingSkeleton.Map
{
    public interface IMapTileStatus
    {
        int OutstandingTiles { get; }
        bool ViewportDiscovered { get; }
        bool ViewportSettled { get; }
    }
}
