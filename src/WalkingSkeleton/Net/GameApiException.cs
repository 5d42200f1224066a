using System;

namespace WalkingSkeleton.Net
{
    // Raised by GameApiClient on non-2xx responses so callers can branch on
    // failures (e.g. 403 not_entitled) without parsing message strings.
    public sealed class GameApiException : Exception
    {
        public GameApiException(string message) : base(message) { }

        /// <summary>
        /// StatusCode is 0 when this constructor is not used, which is also the value for "no
        /// response received". IsTransient and IsUpdateRequired both read it.
        /// </summary>
        public GameApiException(string message, int statusCode) : base(message)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }

        /// <summary>
        /// Whether the failure was a retryable server state (deploy
        /// restart, 502, or overload shed).
        /// </summary>
        public bool IsTransient => TransientHttp.IsTransient(StatusCode);

        public bool IsUpdateRequired => StatusCode == 426;

        /// <summary>
        /// Server-provided ProblemDetails.title/detail when the response
        /// was an application/problem+json body; otherwise a generic
        /// fallback. The message itself stays the diagnostic one (log line,
        /// feedback, bug reports) - this is what the player sees instead of it.
        /// </summary>
        public string PlayerMessage { get; internal set; }

        /// <summary>
        /// Parsed Retry-After for transient responses, attached once the
        /// retries have run out.
        /// </summary>
        public double? RetryAfterSeconds { get; internal set; }
    }
}
