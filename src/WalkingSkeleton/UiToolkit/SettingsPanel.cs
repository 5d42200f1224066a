/*
 * Builds the Settings content. Three toggle rows read and write NotificationPrefs through getter
 * and setter lambdas, and one row has a Relocate button that runs RelocateAsync through the
 * controller and reports each outcome on the menu's status line.
 */
using System.Threading.Tasks;
using UnityEngine.UIElements;
using WalkingSkeleton.Net;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>UI Toolkit Settings panel: toast toggles and Relocate.</summary>
    internal sealed class SettingsPanel
    {
        private readonly WalkingSkeletonController _controller;
        private readonly MenuScreen _menu;

        public SettingsPanel(WalkingSkeletonController controller, GameApiClient api, MenuScreen menu)
        {
            _controller = controller;
            _menu = menu;
        }

        public Task BuildAsync(VisualElement content)
        {
            // Each toggle reads its current value and writes changes straight into
            // NotificationPrefs, with no separate save step here.
            content.Add(PanelUi.ToggleRow("Mail Toasts", "Show new messages as they arrive.",
                () => NotificationPrefs.MailToasts, on => NotificationPrefs.MailToasts = on));
            content.Add(PanelUi.ToggleRow("Flag Alerts", "Show when your flags are attacked, burning or destroyed.",
                () => NotificationPrefs.FlagAlerts, on => NotificationPrefs.FlagAlerts = on));
            content.Add(PanelUi.ToggleRow("Friend Presence", "Show when friends come online or go offline.",
                () => NotificationPrefs.FriendPresence, on => NotificationPrefs.FriendPresence = on));

            var row = PanelUi.Row();
            row.Add(PanelUi.Title("Relocate"));
            row.Add(PanelUi.Sub("Move your spawn to where your device is now."));
            var actions = PanelUi.Actions();
            actions.Add(PanelUi.AsyncRowButton("Relocate", true, RelocateAsync));
            row.Add(actions);
            content.Add(row);
            // Nothing is awaited, so a finished task is returned to match the other panels' async
            // BuildAsync shape.
            return Task.CompletedTask;
        }

        private async Task RelocateAsync()
        {
            // Set before the await so it shows while the relocation runs. A success, a refusal or
            // a server error then overwrites it.
            _menu.SetStatus("Relocating…");
            try
            {
                // False means a relocation is already running, or a phone has no location fix.
                _menu.SetStatus(await _controller.RelocateToDeviceLocationAsync()
                    ? "Relocated to your location."
                    : "Couldn't relocate — no location fix, or a relocation is already under way.");
            }
            catch (GameApiException ex)
            {
                // Only server errors are shown. The message is shortened through PanelUi.Short to
                // fit the status line.
                _menu.SetStatus(PanelUi.Short(ex.PlayerMessage ?? ex.Message));
            }
        }
    }
}
