using UnityEngine;

namespace WalkingSkeleton
{
    /// <summary>
    /// Rules for keeping the camera near the player: when a server-side jump recenters it, when the
    /// leash may clamp again after a recenter, and the clamp itself.
    /// </summary>
    public static class CameraLeashPolicy
    {
        /// <summary>True when the player or the roam centre jumped farther than the threshold.</summary>
        public static bool ShouldRebaseForAuthoritativeDiscontinuity(double selfMovedMeters, double roamMovedMeters, double thresholdMeters)
            => selfMovedMeters > thresholdMeters || roamMovedMeters > thresholdMeters;

        /// <summary>False until the frame count has passed the resume frame.</summary>
        public static bool CanApplyAfterRebase(int frameCount, int resumeAfterFrame) => frameCount > resumeAfterFrame;

        /// <summary>The camera's x/y pulled back onto the circle of maxDistance around the focus.</summary>
        public static Vector2 ClampToRadius(Vector3 cameraPos, Vector3 focusWorld, float maxDistance)
        {
            Vector2 focus = focusWorld;
            Vector2 offset = (Vector2)cameraPos - focus;
            if (offset.sqrMagnitude <= maxDistance * maxDistance) return cameraPos;
            return focus + offset * (maxDistance / offset.magnitude);
        }
    }

    /// <summary>
    /// Whether the camera has been aligned to the player's first authoritative position since the
    /// last world entry.
    /// </summary>
    public sealed class AuthoritativeEntryCameraState
    {
        public bool IsAligned { get; private set; }

        public void Reset() => IsAligned = false;

        /// <summary>True only the first time after a reset.</summary>
        public bool TryAlign()
        {
            if (IsAligned) return false;
            IsAligned = true;
            return true;
        }
    }
}
