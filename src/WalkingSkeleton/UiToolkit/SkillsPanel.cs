/*
 * Fetches the platform profile once, then adds one row per skill, or a single "No skills yet." row
 * when the list is null or empty.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine.UIElements;
using WalkingSkeleton.Net;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>UI Toolkit Skills panel: the player's skills from the platform profile.</summary>
    internal sealed class SkillsPanel
    {
        private readonly GameApiClient _api;

        public SkillsPanel(GameApiClient api, MenuScreen menu)
        {
            _api = api;
        }

        public async Task BuildAsync(VisualElement content)
        {
            // A null skills array is treated as empty.
            var skills = (await _api.GetPlatformMeAsync()).skills ?? Array.Empty<PlatformSkillDto>();
            if (skills.Length == 0)
            {
                var emptyRow = PanelUi.Row();
                emptyRow.Add(PanelUi.Sub("No skills yet."));
                content.Add(emptyRow);
                return;
            }

            foreach (var skill in skills)
            {
                var row = PanelUi.Row();
                // Falls back to the code when the name is null or empty.
                row.Add(PanelUi.Title(string.IsNullOrEmpty(skill.name) ? skill.code : skill.name, true));
                // At the top level there is no next level, so only the XP total is shown.
                row.Add(PanelUi.Sub(skill.maxLevel > 0 && skill.level >= skill.maxLevel
                    ? $"Level {skill.level} (max) · {Num(skill.xp)} XP"
                    : $"Level {skill.level} of {skill.maxLevel} · {Num(skill.xp)} / {Num(skill.nextLevelXp)} XP"));
                content.Add(row);
            }
        }

        /// <summary>
        /// The invariant culture always groups with commas, so 12000 reads "12,000" on any device
        /// locale.
        /// </summary>
        private static string Num(long value) => value.ToString("N0", CultureInfo.InvariantCulture);
    }
}
