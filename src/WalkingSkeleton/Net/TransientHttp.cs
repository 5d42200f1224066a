using System;
using System.Globalization;

namespace WalkingSkeleton.Net
{
    /// <summary>
    /// Retry policy and response parsing for transient HTTP failures. Pure logic, no Unity runtime
    /// state.
    ///
    /// A 429 or 503 is the server saying "not now, try again" (rate limit; a draining, maintenance or
    /// shutting-down instance).
    /// </summary>
    public static class TransientHttp
    {
        /// <summary>Total attempts per logical operation, including the first: the original request plus retries.</summary>
        public const int MaxAttempts = 3;

        /// <summary>
        /// A longer Retry-After than this is treated as a failure rather than slept on, so a bad or huge
        /// header cannot hang the client.
        /// </summary>
        public const double MaxWaitSeconds = 10.0;

        /// <summary>
        /// Only these two codes are retried. Other failures, including other 5xx codes, are final.
        /// </summary>
        public static bool IsTransient(int status) => status == 429 || status == 503;

        /// <summary>
        /// The Retry-After header as a wait in seconds. Accepts both forms RFC 7231 defines: delta-seconds
        /// ("30") and an HTTP-date; a date in the past means retry now. Null when absent or unparseable,
        /// so the caller falls back to the policy's own back-off rather than to no wait at all.
        /// </summary>
        public static double? ParseRetryAfterSeconds(string headerValue, DateTimeOffset now)
        {
            if (string.IsNullOrWhiteSpace(headerValue)) return null;

            // Integers are tried first. A negative delta is clamped to 0, for example "-5" becomes
            // 0, and the caller's 0.5 s floor then applies.
            if (long.TryParse(headerValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long seconds))
            {
                return Math.Max(0, seconds);
            }

            // An HTTP-date is measured against the caller-supplied now, which keeps the result
            // testable. A date 12 s ahead gives 12.0, and a date in the past gives 0.
            if (DateTimeOffset.TryParse(headerValue, CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal, out DateTimeOffset when))
            {
                return Math.Max(0, (when - now).TotalSeconds);
            }

            return null;
        }

        /// <summary>
        /// How long to wait before retry number <paramref name="attempt"/> (1-based), or null when retrying
        /// is pointless -- the server asked for longer than anyone wants to wait here. A small floor rather
        /// than an immediate retry, so a header of "0" cannot spin the loop against a server that just said
        /// it is busy.
        /// </summary>
        public static double? RetryDelaySeconds(int attempt, double? retryAfterSeconds)
        {
            if (retryAfterSeconds.HasValue)
            {
                double wait = retryAfterSeconds.Value;
                // The limit is strict: exactly 10.0 is still waited for. For example, 10.0 gives
                // 10.0 and 10.1 gives null.
                if (wait > MaxWaitSeconds) return null;
                return Math.Max(wait, 0.5);
            }
            // No Retry-After: a brief escalating back-off rather than a thundering retry.
            return attempt == 1 ? 1.0 : 3.0;
        }

        /// <summary>
        /// Player-facing copy for an exhausted transient failure, with the server's own estimate of how
        /// long to wait when it sent one.
        /// </summary>
        public static string FriendlyMessage(int status, double? retryAfterSeconds)
        {
            // Rounded up, so 0.2 shows as "about 1s". A null or zero value omits the hint.
            string wait = retryAfterSeconds is > 0 ? $" (about {Math.Ceiling(retryAfterSeconds.Value)}s)" : "";
            // Every status other than 429 gets the maintenance wording, not only 503.
            return status == 429
                ? $"The realm is busy — try again in a moment{wait}."
                : $"The realm is briefly down for maintenance{wait} — hold tight.";
        }
    }
}
