using System;
using System.Globalization;
using System.Threading;

namespace WalkingSkeleton.Net
{
    /// <summary>
    /// One shared, client-wide estimate of the offset between the server's clock and this machine's
    /// clock, in milliseconds. It is fed from world-connection pongs and from HTTP Date headers, so a
    /// device with a skewed clock can reason in server time rather than its own.
    ///
    /// Thread-safe: read from the UI thread, written from receive loops and the HTTP layer.
    /// </summary>
    public static class ServerClock
    {
        /// <summary>
        /// Server minus local in ms, 0 until the first sync. It is a long updated through
        /// Interlocked so reads are not torn on 32-bit targets.
        /// </summary>
        private static long _offsetMs;
        /// <summary>
        /// An int flag, because Volatile and Interlocked have no bool overloads here.
        /// </summary>
        private static int _synced;

        /// <summary>True once any response has carried a server timestamp this process.</summary>
        public static bool HasSynced => Volatile.Read(ref _synced) != 0;

        /// <summary>The local clock corrected by the latest measured server offset, in unix ms.</summary>
        public static long NowUnixMs => LocalUnixMs() + Interlocked.Read(ref _offsetMs);

        /// <summary>
        /// Record a server timestamp (unix ms). Takes the latest: every response is at least as fresh as
        /// the last one, and measured skew should be allowed to converge rather than locking to the first
        /// response ever seen.
        /// </summary>
        public static void Sync(long serverUnixMs)
        {
            // Last writer wins with no smoothing. For example, server 1000500 with local 1000000
            // stores +500, and NowUnixMs then runs 500 ms ahead of local time.
            Interlocked.Exchange(ref _offsetMs, ComputeOffsetMs(serverUnixMs, LocalUnixMs()));
            Volatile.Write(ref _synced, 1);
        }

        /// <summary>
        /// Parse an HTTP Date header and sync from it, if present and well-formed -- so a fetch doubles as
        /// a time sync rather than needing a dedicated round trip.
        /// </summary>
        public static void SyncFromHttpDate(string dateHeader)
        {
            if (string.IsNullOrWhiteSpace(dateHeader)) return;
            // AssumeUniversal treats a zone-less date as UTC. The HTTP Date format itself ends in
            // GMT. Unparseable values are ignored and leave the offset unchanged.
            if (DateTimeOffset.TryParse(dateHeader, CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal, out DateTimeOffset when))
            {
                Sync(when.ToUnixTimeMilliseconds());
            }
        }

        /// <summary>
        /// The server's clock minus the local one, for a sample taken when the local clock read
        /// <paramref name="localUnixMs"/>.
        /// </summary>
        public static long ComputeOffsetMs(long serverUnixMs, long localUnixMs) => serverUnixMs - localUnixMs;

        /// <summary>
        /// Taken fresh at each call, so a sample's offset is measured against the moment it is
        /// processed, not the moment it was received.
        /// </summary>
        private static long LocalUnixMs() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
