/*
 * Turns Cache-Control and Expires header values into whether a tile response may be stored and an
 * absolute UTC expiry.
 */
using System;
using UnityEngine.Networking;

namespace WalkingSkeleton.Map
{
    public readonly struct TileHttpCachePolicy
    {
        public static readonly TimeSpan FallbackFreshness = TimeSpan.FromHours(4);
        private static readonly TimeSpan MaximumFreshness = TimeSpan.FromDays(7);

        private TileHttpCachePolicy(bool canStore, DateTime expiresUtc)
        {
            CanStore = canStore;
            ExpiresUtc = expiresUtc;
        }

        /// <summary>
        /// no-store forbids storing; max-age wins over Expires; with neither the fallback applies.
        /// The lifetime never runs past MaximumFreshness.
        /// </summary>
        public static TileHttpCachePolicy FromHeaders(string cacheControl, string expires, DateTime utcNow)
        {
            TimeSpan? lifetime = null;
            // Directives are trimmed and lowercased; a later max-age overrides an earlier one,
            // unparsable values are skipped, and seconds are clamped to 0 through 7 days, so
            // max-age=-5 gives 0 and max-age=99999999 gives 7 days.
            foreach (string part in (cacheControl ?? "").Split(','))
            {
                string directive = part.Trim().ToLowerInvariant();
                // no-store returns at once, with the expiry set to utcNow.
                if (directive == "no-store") return new TileHttpCachePolicy(false, utcNow);
                if (directive.StartsWith("max-age=") && long.TryParse(directive.Substring(8), out long seconds))
                    lifetime = TimeSpan.FromSeconds(Math.Max(0, Math.Min(seconds, (long)MaximumFreshness.TotalSeconds)));
            }
            // Expires is read as UTC in the invariant culture; a past date gives zero lifetime,
            // while an unparsable one leaves the four-hour fallback.
            if (lifetime == null && DateTime.TryParse(expires, System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out DateTime expiresUtc))
                lifetime = expiresUtc < utcNow ? TimeSpan.Zero : expiresUtc - utcNow;
            TimeSpan freshness = lifetime ?? FallbackFreshness;
            // The final cap limits Expires dates far in the future to 7 days.
            return new TileHttpCachePolicy(true, utcNow + (freshness > MaximumFreshness ? MaximumFreshness : freshness));
        }

        public bool CanStore { get; }
        public DateTime ExpiresUtc { get; }
    }
}
