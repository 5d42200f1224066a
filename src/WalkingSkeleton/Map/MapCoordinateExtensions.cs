/*
 * Accepts latitude and longitude as two separate doubles and packs them into a GeoCoordinate. It
 * then hands that to the IMapRenderer or IMapCameraController member that takes one, so the result
 * comes entirely from those members.
 */
using UnityEngine;

namespace WalkingSkeleton.Map
{
    /// <summary>
    /// The (latitude, longitude) forms of the map's GeoCoordinate members.
    /// </summary>
    public static class MapCoordinateExtensions
    {
        public static Vector3 GeoToWorldPosition(this IMapRenderer map, double latitude, double longitude)
        {
            return map.GeoToWorldPosition(new GeoCoordinate(latitude, longitude));
        }

        public static void CenterOn(this IMapCameraController camera, double latitude, double longitude)
        {
            camera.CenterOn(new GeoCoordinate(latitude, longitude));
        }
    }
}
