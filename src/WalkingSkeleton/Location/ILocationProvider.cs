using System;
using System.Threading;
using System.Threading.Tasks;

namespace WalkingSkeleton.Location
{
    /// <summary>
    /// A source of the device's position; null when there is no fix within the timeout.
    /// </summary>
    public interface ILocationProvider
    {
        Task<GeoFix?> TryGetFixAsync(TimeSpan timeout, CancellationToken cancellationToken = default);
    }

    public readonly struct GeoFix
    {
        public GeoFix(double latitude, double longitude, float accuracyMeters)
        {
            Latitude = latitude;
            Longitude = longitude;
            AccuracyMeters = accuracyMeters;
        }

        public double Latitude { get; }
        public double Longitude { get; }
        public float AccuracyMeters { get; }
    }
}
