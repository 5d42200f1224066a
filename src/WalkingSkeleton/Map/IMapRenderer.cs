/*
 * Combines camera control and tile status with tap events, pointer blocking, overlay visibility,
 * configuration, and conversions between geographic and world positions.
 */
using System;
using UnityEngine;

namespace WalkingSkeleton.Map
{
    public interface IMapRenderer : IMapCameraController, IMapTileStatus
    {
        event Action<GeoCoordinate> TapPerformed;
        Func<Vector2, bool> PointerBlocked { set; }
        bool OverlayHidden { set; }
        void Configure(MapRendererConfiguration configuration);
        Vector3 GeoToWorldPosition(GeoCoordinate coordinate);
        GeoCoordinate WorldToGeoCoordinate(Vector3 worldPosition);
        double MetersToWorldUnits(double meters, double latitude);
    }
}
