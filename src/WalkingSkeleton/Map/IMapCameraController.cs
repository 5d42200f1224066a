/*
 * Exposes the current map center and a call to move it.
 */
namespace WalkingSkeleton.Map
{
    public interface IMapCameraController
    {
        GeoCoordinate Center { get; }
        void CenterOn(GeoCoordinate coordinate);
    }
}
