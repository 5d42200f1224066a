/*
 * Implements the Web Mercator tile grid, where one projected unit equals one tile at the given
 * zoom, with clamping at the poles and edges.
 */
using System;

namespace WalkingSkeleton.Map
{
    public sealed class WebMercatorProjection : IGeoProjection
    {
        /// <summary>
        /// Latitudes beyond this are clamped so the projected y stays within the square map.
        /// </summary>
        public const double MaximumLatitude = 85.05112878;
        private const double EarthCircumferenceMeters = 40075016.686;

        public ProjectedCoordinate Project(GeoCoordinate coordinate, int zoom)
        {
            int tileCount = TileCount(zoom);
            double latitude = Math.Clamp(coordinate.Latitude, -MaximumLatitude, MaximumLatitude);
            double latitudeRadians = latitude * Math.PI / 180.0;
            // Example: longitude 0 at zoom 1 gives x = 180/360 × 2 = 1, the middle of a two-tile
            // row.
            double x = (coordinate.Longitude + 180.0) / 360.0 * tileCount;
            // Latitude 0 gives log(1) = 0, so y = tileCount / 2; northern latitudes give smaller
            // y.
            double y = (1.0 - Math.Log(Math.Tan(latitudeRadians) + 1.0 / Math.Cos(latitudeRadians)) / Math.PI)
                / 2.0 * tileCount;
            return new ProjectedCoordinate(Math.Clamp(x, 0, tileCount), Math.Clamp(y, 0, tileCount));
        }

        public GeoCoordinate Unproject(ProjectedCoordinate coordinate, int zoom)
        {
            int tileCount = TileCount(zoom);
            double longitude = coordinate.X / tileCount * 360.0 - 180.0;
            double latitude = Math.Atan(Math.Sinh(Math.PI * (1.0 - 2.0 * coordinate.Y / tileCount)))
                * 180.0 / Math.PI;
            return new GeoCoordinate(latitude, Math.Clamp(longitude, -180.0, 180.0));
        }

        public double MetersToProjectedUnits(double meters, double latitude, int zoom)
        {
            if (!double.IsFinite(meters))
            {
                throw new ArgumentOutOfRangeException(nameof(meters));
            }

            if (!double.IsFinite(latitude) || latitude < -90.0 || latitude > 90.0)
            {
                throw new ArgumentOutOfRangeException(nameof(latitude));
            }

            // Meters per unit is the circumference scaled by cos(latitude) over the tile count.
            // Example: zoom 1 at latitude 60 gives about 10,018,754 meters per unit.
            double tileLatitude = Math.Clamp(latitude, -MaximumLatitude, MaximumLatitude);
            double metersPerUnit = EarthCircumferenceMeters
                * Math.Cos(tileLatitude * Math.PI / 180.0) / TileCount(zoom);
            return meters / metersPerUnit;
        }

        public int TileCount(int zoom)
        {
            // Zoom 22 gives 4,194,304 tiles per side, which fits in an int.
            if (zoom < 0 || zoom > 22)
            {
                throw new ArgumentOutOfRangeException(nameof(zoom));
            }

            return 1 << zoom;
        }
    }
}
