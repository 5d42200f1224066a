/*
 * Lists travel destinations from the API, each with a distance and a fare. Both are worked out on
 * the client from the controller's own position and travel cost settings. Each row's button asks
 * the controller to travel there and puts the outcome in the menu status.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine.UIElements;
using WalkingSkeleton.Net;
using WalkingSkeleton.Travel;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>UI Toolkit Travel panel: named locations with distance and fare.</summary>
    internal sealed class TravelPanel
    {
        private readonly WalkingSkeletonController _controller;
        private readonly GameApiClient _api;
        private readonly MenuScreen _menu;

        public TravelPanel(WalkingSkeletonController controller, GameApiClient api, MenuScreen menu)
        {
            _controller = controller;
            _api = api;
            _menu = menu;
        }

        public async Task BuildAsync(VisualElement content)
        {
            // A missing locations array is treated as no destinations. An exception from the fetch
            // is not caught here and reaches the caller of BuildAsync.
            var locations = (await _api.GetTravelLocationsAsync()).locations ?? Array.Empty<TravelLocationDto>();
            if (locations.Length == 0)
            {
                var emptyRow = PanelUi.Row();
                emptyRow.Add(PanelUi.Sub("No destinations are known yet."));
                content.Add(emptyRow);
                return;
            }

            // Fares are priced client-side from the snapshot's travel tunables; the realm decides.
            var (lat, lon) = _controller.SelfPosition;
            // Position and cost settings are read once per build, so every row is priced from the
            // same numbers until the panel is rebuilt.
            var knobs = _controller.TravelCostKnobs;
            foreach (var location in locations)
            {
                var meters = TravelMath.DistanceMeters(lat, lon, location.latitude, location.longitude);
                var fare = TravelMath.Cost(meters, knobs.FreeRadius, knobs.Min, knobs.Max, knobs.MaxAt);
                var row = PanelUi.Row();
                row.Add(PanelUi.Title(location.name, true));
                // A fare of 0 shows "free", 1 shows "1 wayfeather" and 3 shows "3 wayfeathers".
                row.Add(PanelUi.Sub($"{DistanceText(meters)} · {(fare == 0 ? "free" : $"{fare} wayfeather{(fare == 1 ? "" : "s")}")}"));
                var actions = PanelUi.Actions();
                actions.Add(PanelUi.AsyncRowButton($"Travel to {location.name}", true, () => TravelAsync(location)));
                row.Add(actions);
                content.Add(row);
            }
        }

        private async Task TravelAsync(TravelLocationDto location)
        {
            _menu.SetStatus($"Travelling to {location.name}…");
            // The controller's message is shown only when travel was refused; on success the panel
            // writes its own sentence.
            var (accepted, message) = await _controller.PlatformTravelToLocationAsync(location.locationId);
            _menu.SetStatus(PanelUi.Short(accepted ? $"Travelled to {location.name}." : message));
        }

        // 850 m below a kilometre, 12.3 km above.
        private static string DistanceText(double meters) => meters < 1000
            ? $"{Math.Round(meters).ToString(CultureInfo.InvariantCulture)} m"
            : $"{(meters / 1000).ToString("0.0", CultureInfo.InvariantCulture)} km";
    }
}
