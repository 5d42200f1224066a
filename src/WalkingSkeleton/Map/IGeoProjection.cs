/*
 * Declares conversions between geographic and zoom-scaled projected coordinates, plus meter
 * scaling and tiles per zoom.
 */
namespace WalkingSkeleton.Map
{
    public interface IGeoProjection
    {
        ProjectedCoordinate Project(GeoCoordinate coordinate, int zoom);
        GeoCoordinate Unproject(ProjectedCoordinate coordinate, int zoom);
        double MetersToProjectedUnits(double meters, double latitude, int zoom);
        int TileCount(int zoom);
    }
}
