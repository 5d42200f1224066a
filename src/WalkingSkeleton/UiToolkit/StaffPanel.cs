/*
 * Builds the staff moderation panel and runs its calls to the game API. BuildAsync adds a search
 * row (only with the search_players permission) and two empty containers. A search fills the first
 * container with one row per player. Picking a row rebuilds the second with a header and the tools
 * that the menu's permission checks allow. Every server call goes through Guard, which turns a
 * GameApiException into status text and a null result, and RunAsync shows a tool's success message
 * only when its call did not fail. BuildAsync must run before SearchAsync or Select, because it
 * creates both containers.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine.UIElements;
using WalkingSkeleton.Net;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// UI Toolkit Staff panel: moderation tools, each offered only when the probed permission list
    /// holds the permission named after its call.
    /// </summary>
    internal sealed class StaffPanel
    {
        private readonly GameApiClient _api;
        private readonly MenuScreen _menu;
        /// <summary>
        /// One row per hit of the last successful search; it is cleared and refilled only when a
        /// search call succeeds.
        /// </summary>
        private VisualElement _results;
        /// <summary>
        /// The picked player's header and tools. It is cleared on each successful search and on
        /// each new selection, so tools never outlive the player they were built for.
        /// </summary>
        private VisualElement _selected;

        public StaffPanel(GameApiClient api, MenuScreen menu)
        {
            _api = api;
            _menu = menu;
        }

        public Task BuildAsync(VisualElement content)
        {
            // Both containers are made anew on every build, so a rebuilt panel does not share rows
            // with an earlier one. PickingMode.Ignore keeps the container itself out of pointer
            // picking, while its children stay clickable.
            _results = new VisualElement { pickingMode = PickingMode.Ignore };
            _selected = new VisualElement { pickingMode = PickingMode.Ignore };
            if (_menu.Can("search_players"))
            {
                var row = PanelUi.Row();
                row.Add(PanelUi.Title("Find Player"));
                var name = Field("Player name", "staff-search");
                row.Add(name);
                var actions = PanelUi.Actions();
                // Text(name) runs when the button is pressed, so the search uses what is typed at
                // that moment, not the empty field at build time.
                actions.Add(PanelUi.AsyncRowButton("Search", true, () => SearchAsync(Text(name))));
                row.Add(actions);
                content.Add(row);
            }
            else
            {
                // Without search_players there is no way to reach Select, so none of the
                // per-player tools can appear. The empty containers are still added below.
                var row = PanelUi.Row();
                row.Add(PanelUi.Sub("Your role has no player tools."));
                content.Add(row);
            }
            content.Add(_results);
            content.Add(_selected);
            return Task.CompletedTask;
        }

        private async Task SearchAsync(string name)
        {
            // Text trims, so a name of only spaces counts as empty and no request is sent.
            if (name.Length == 0)
            {
                _menu.SetStatus("A player name is required.");
                return;
            }
            _menu.SetStatus("Searching…");
            var players = await Guard(() => _api.SearchStaffPlayersAsync(name));
            // Null means the call failed and Guard has already shown why; the previous results and
            // selection stay on screen.
            if (players == null) return;
            // Clearing after the await keeps the old list visible while the request runs. It also
            // drops a selection that may not be among the new hits.
            _results.Clear();
            _selected.Clear();
            _menu.SetStatus(players.Length == 0 ? $"No player matches \"{name}\"." : $"{players.Length} found.");
            foreach (var player in players)
            {
                var row = PanelUi.Row();
                row.Add(PanelUi.Title(player.displayName, true));
                row.Add(PanelUi.Sub($"{player.worldCell} · joined {player.createdAt}"));
                var actions = PanelUi.Actions();
                // Each foreach iteration has its own player variable, so every Select button acts
                // on its own row's player.
                actions.Add(PanelUi.RowButton($"Select {player.displayName}", false, () => Select(player)));
                row.Add(actions);
                _results.Add(row);
            }
        }

        // The tools below act on the picked search result: player calls use its player id, account
        // calls its account id.
        private void Select(StaffPlayerDto player)
        {
            // The whole tool area is rebuilt for each pick, and fields are created fresh, so text
            // typed for the previous player is not carried over.
            _selected.Clear();
            _menu.SetStatus("");
            var who = player.displayName;
            var head = PanelUi.Row();
            head.Add(PanelUi.Title($"Selected: {who}", true));
            // Filled by InspectAsync under the header; each Inspect replaces its contents.
            var details = new VisualElement { pickingMode = PickingMode.Ignore };
            head.Add(details);
            var headActions = PanelUi.Actions();
            if (_menu.Can("inspect_player"))
                headActions.Add(PanelUi.AsyncRowButton("Inspect", false, () => InspectAsync(player.playerId, details)));
            if (_menu.Can("goto_player"))
                headActions.Add(PanelUi.AsyncRowButton("Go To Player", false,
                    () => RunAsync(() => _api.GoToPlayerAsync(player.playerId), $"Moved you to {who}.")));
            // Unban is offered under the ban permission and, like Ban and Set Role, targets the
            // account id rather than the player id.
            if (_menu.Can("ban"))
                headActions.Add(PanelUi.AsyncRowButton("Unban", false,
                    () => RunAsync(() => _api.UnbanAsync(player.accountId), $"Unbanned {who}.")));
            head.Add(headActions);
            _selected.Add(head);

            if (_menu.Can("rename_player"))
            {
                var name = Field("New display name", "staff-rename");
                // The value is read when the button is pressed; an empty value is refused locally
                // and no request is made.
                Tool("Rename", name, () =>
                {
                    var value = Text(name);
                    return value.Length == 0
                        ? Refuse("A new display name is required.")
                        : RunAsync(() => _api.RenamePlayerAsync(player.playerId, value), $"Renamed {who} to {value}.");
                });
            }
            if (_menu.Can("grant_wood"))
            {
                var amount = Field("Wood amount", "staff-wood");
                Tool("Grant Wood", amount, () =>
                    !long.TryParse(Text(amount), NumberStyles.None, CultureInfo.InvariantCulture, out var quantity) || quantity <= 0
                        ? Refuse("A whole number of wood above zero is required.")
                        : RunAsync(() => _api.GrantWoodAsync(player.playerId, quantity), $"Granted {quantity} wood to {who}."));
            }
            if (_menu.Can("ban"))
            {
                var reason = Field("Ban reason", "staff-ban-reason");
                var hours = Field("Ban hours", "staff-ban-hours");
                // The hours field is passed as the second field, so reason and hours share one row
                // and one Ban button.
                Tool("Ban", reason, () =>
                {
                    var why = Text(reason);
                    // Both checks must pass. For example, reason "spam" with hours "24" calls
                    // BanAsync(accountId, "spam", 24), while hours "1.5" or "0" are refused.
                    return why.Length == 0 || !int.TryParse(Text(hours), NumberStyles.None, CultureInfo.InvariantCulture, out var h) || h <= 0
                        ? Refuse("A reason and a whole number of hours are required.")
                        : RunAsync(() => _api.BanAsync(player.accountId, why, h), $"Banned {who} for {h} hours.");
                }, hours);
            }
            if (_menu.Can("set_role"))
            {
                var role = Field("Role", "staff-role");
                Tool("Set Role", role, () =>
                {
                    var value = Text(role);
                    return value.Length == 0
                        ? Refuse("A role is required.")
                        : RunAsync(() => _api.SetRoleAsync(player.accountId, value), $"{who} is now {value}.");
                });
            }
        }

        /// <summary>
        /// Lays out one tool row in _selected: the field, an optional second field, then the button
        /// that runs the tool's check-and-call lambda.
        /// </summary>
        private void Tool(string button, TextField field, Func<Task> run, TextField second = null)
        {
            var row = PanelUi.Row();
            row.Add(field);
            if (second != null) row.Add(second);
            var actions = PanelUi.Actions();
            actions.Add(PanelUi.AsyncRowButton(button, true, run));
            row.Add(actions);
            _selected.Add(row);
        }

        private async Task InspectAsync(string playerId, VisualElement details)
        {
            // On failure Guard has set the status, and the details area keeps whatever it showed
            // before.
            var player = await Guard(() => _api.InspectPlayerAsync(playerId));
            if (player == null) return;
            details.Clear();
            details.Add(PanelUi.Sub($"{player.username} · {player.role} · {player.worldCell}"));
            // The invariant culture with "0.#####" gives at most five decimals and drops trailing
            // zeros, so 40.7580012 shows as 40.758 whatever the device locale.
            details.Add(PanelUi.Sub($"At {player.latitude.ToString("0.#####", CultureInfo.InvariantCulture)}, {player.longitude.ToString("0.#####", CultureInfo.InvariantCulture)} · joined {player.createdAt}"));
            // Only banReason decides the wording; an empty reason reads as "Not banned." whatever
            // banExpiresAt holds.
            details.Add(PanelUi.Sub(string.IsNullOrEmpty(player.banReason)
                ? "Not banned."
                : $"Banned until {player.banExpiresAt}: {player.banReason}"));
            _menu.SetStatus("");
        }

        private async Task RunAsync(Func<Task> call, string done)
        {
            // Wrapping the call so that it yields done gives Guard a reference result, so null can
            // signal failure. Every caller here passes a non-null message, so a non-null result
            // means success.
            if (await Guard(async () => { await call(); return done; }) != null)
                _menu.SetStatus(PanelUi.Short(done));
        }

        // Returns null after putting the failure in the status.
        private async Task<T> Guard<T>(Func<Task<T>> call) where T : class
        {
            // Only GameApiException is caught; any other exception propagates to whoever awaited
            // the tool. The class constraint lets null serve as the failure value, so a call that
            // succeeds but returns null also looks like a failure to the callers.
            try
            {
                return await call();
            }
            catch (GameApiException ex)
            {
                // Prefers the exception's player-facing message and falls back to its technical
                // message.
                _menu.SetStatus(PanelUi.Short(ex.PlayerMessage ?? ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Gives a tool lambda a completed Task that only sets the status, so a refused input
        /// follows the same button path as a real call.
        /// </summary>
        private Task Refuse(string sentence)
        {
            _menu.SetStatus(sentence);
            return Task.CompletedTask;
        }

        private static TextField Field(string label, string name)
        {
            var field = PanelUi.Input();
            field.label = label;
            field.name = name;
            return field;
        }

        /// <summary>
        /// A null field value becomes an empty string; surrounding whitespace is removed before any
        /// check.
        /// </summary>
        private static string Text(TextField field) => (field.value ?? "").Trim();
    }
}
