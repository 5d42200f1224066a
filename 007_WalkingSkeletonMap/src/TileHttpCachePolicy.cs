using System;
using UnityEngine.Networking;

namespace WalkingSkeleton.Map
{
    /// <summary>
    /// Result of reading cache headers: whether a tile may be stored and when it stops being fresh.
    /// </summary>
    public readonly struct TileHttpCachePolicy
    {
        /// <summary>
        /// Freshness used when the response gives no usable lifetime.
        /// </summary>
        public static readonly TimeSpan FallbackFreshness = TimeSpan.FromHours(4);
        /// <summary>
        /// Same seven days as the disk cache's retention limit.
        /// </summary>
        private static readonly TimeSpan MaximumFreshness = TimeSpan.FromDays(7);

        private TileHttpCachePolicy(bool canStore, DateTime expiresUtc)
        {
            CanStore = canStore;
            ExpiresUtc = expiresUtc;
        }

        public bool CanStore { get; }
        public DateTime ExpiresUtc { get; }
    }
}
