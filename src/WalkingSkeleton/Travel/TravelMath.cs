/*
 * Computes the haversine great-circle distance between two latitude/longitude points given in
 * degrees, and maps a distance to an integer cost. The cost is zero within a free radius, then
 * rises linearly from minCost to maxCost, reached at maxCostDistanceMeters.
 */
using System;

namespace WalkingSkeleton.Travel
{
    public static class TravelMath
    {
        public const double EarthRadiusMeters = 6371008.8;

        public static double DistanceMeters(double latitudeA, double longitudeA, double latitudeB, double longitudeB)
        {
            var degreesToRadians = Math.PI / 180.0;
            var lat1 = latitudeA * degreesToRadians;
            var lat2 = latitudeB * degreesToRadians;
            var deltaLatitude = (latitudeB - latitudeA) * degreesToRadians;
            var deltaLongitude = (longitudeB - longitudeA) * degreesToRadians;

            var value =
                Math.Sin(deltaLatitude / 2.0) * Math.Sin(deltaLatitude / 2.0) +
                Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(deltaLongitude / 2.0) * Math.Sin(deltaLongitude / 2.0);
            // Math.Min trims rounding that pushes the root above 1, which would make Asin return
            // NaN.
            return EarthRadiusMeters * 2.0 * Math.Asin(Math.Min(1.0, Math.Sqrt(value)));
        }

        public static long Cost(
            double distanceMeters,
            double freeRadiusMeters,
            long minCost,
            long maxCost,
            double maxCostDistanceMeters)
        {
            // Just past the radius the cost jumps to minCost, not zero.
            if (distanceMeters <= freeRadiusMeters)
                return 0;

            // A floor of 1 avoids dividing by zero or a negative span when the radii are equal or
            // reversed.
            var denominator = Math.Max(1.0, maxCostDistanceMeters - freeRadiusMeters);
            var ratio = Math.Clamp((distanceMeters - freeRadiusMeters) / denominator, 0.0, 1.0);
            // Example: free 100, max 1100, distance 600 gives ratio 0.5, so costs 10 to 30 give
            // 20.
            return minCost + (long)Math.Floor(ratio * (maxCost - minCost));
        }
    }
}
