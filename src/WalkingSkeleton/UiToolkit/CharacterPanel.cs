/*
 * Builds the character panel into the given container: the player's display name, the realm, the
 * hero level, a movement pass row and a flag color section holding only a loading line. When there
 * is a custom avatar with a storage key, the avatar catalog id follows the name. The two profile
 * requests run one after another and are not guarded, so their failures escape to the caller.
 */
using System.Threading.Tasks;
using UnityEngine.UIElements;
using WalkingSkeleton.Net;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>UI Toolkit Character panel.</summary>
    internal sealed class CharacterPanel
    {
        private readonly WalkingSkeletonController _controller;
        private readonly GameApiClient _api;

        public CharacterPanel(WalkingSkeletonController controller, GameApiClient api)
        {
            _controller = controller;
            _api = api;
        }

        public async Task BuildAsync(VisualElement content)
        {
            var snap = _controller.CurrentHud ?? new WalkingSkeletonController.HudState();
            var me = await _api.GetPlatformMeAsync();
            var identityMe = await _api.GetIdentityMeAsync();
            var realm = snap.RealmName ?? "";
            // An empty realm in the HUD snapshot falls back to the anchor's display name, and any
            // failure of that lookup leaves the line reading "Realm: ".
            if (realm.Length == 0)
            {
                try { realm = (await _api.GetAnchorAsync()).displayName ?? ""; }
                catch { realm = ""; }
            }

            content.Add(PanelUi.Row(identityMe.hasCustomAvatar && !string.IsNullOrEmpty(identityMe.avatarObjectStorageKey)
                ? PanelUi.Title($"{me.displayName} ({identityMe.avatarCatalogId})")
                : PanelUi.Title(me.displayName)));
            content.Add(PanelUi.Sub($"Realm: {realm}"));
            content.Add(PanelUi.Sub($"Level {me.activeHero.level}"));

            var passRow = PanelUi.Row();
            passRow.Add(PanelUi.Title("Movement Pass", true));
            passRow.Add(PanelUi.Sub("Time remaining: —"));
            content.Add(passRow);

            var picker = new VisualElement();
            picker.AddToClassList("cf-panel-section");
            content.Add(PanelUi.Row(PanelUi.Title("Flag Color")));
            picker.Add(PanelUi.Sub("Loading your colors…"));
            content.Add(picker);
        }
    }
}
