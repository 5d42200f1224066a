using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace WalkingSkeleton.Location
{
    /// <summary>
    /// The device's position from the engine's location service (Input.location). The service runs
    /// only while a fix is being waited for.
    /// </summary>
    public sealed class UnityLocationProvider : ILocationProvider
    {
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(250);

        public async Task<GeoFix?> TryGetFixAsync(TimeSpan timeout, CancellationToken cancellationToken = default)
        {
            LocationService service = Input.location;
            // The player has turned location off for this app or device.
            if (!service.isEnabledByUser)
            {
                return null;
            }

            Stopwatch waited = Stopwatch.StartNew();
            service.Start();
            try
            {
                while (service.status == LocationServiceStatus.Initializing && waited.Elapsed < timeout)
                {
                    await Task.Delay(PollInterval, cancellationToken);
                }

                if (service.status != LocationServiceStatus.Running)
                {
                    return null;
                }

                LocationInfo data = service.lastData;
                return new GeoFix(data.latitude, data.longitude, accuracyMeters: data.horizontalAccuracy);
            }
            finally
            {
                service.Stop();
            }
        }
    }
}
