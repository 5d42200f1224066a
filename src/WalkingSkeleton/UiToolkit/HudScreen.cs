/*
 * Loads the HUD layout from a Resources VisualTreeAsset, looks up its named widgets once, and adds
 * it hidden to the given layer. Tick, called by the owner, takes a snapshot from the controller's
 * GetHudState and rewrites every widget on every call. The HUD becomes visible once the snapshot
 * reports Ready, and Tick never hides it again. A change in the status string adds a line at the
 * top of a feed capped at FeedLines entries, and older entries get age classes for styling.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// The always-on status HUD (HudScreen.uxml): HP bar, XP bar, crowns, carried-weight
    /// readout, current weapon, a combat pip, a rolling 4-line event feed, and the Menu button.
    /// </summary>
    public sealed class HudScreen
    {
        private readonly WalkingSkeletonController _controller;
        private readonly VisualElement _root;
        private readonly VisualElement _hpFill;
        private readonly Label _hpText;
        private readonly VisualElement _xpFill;
        private readonly Label _xpText;
        private readonly Label _crownsText;
        private readonly Label _weightText;
        private readonly Label _weaponText;
        private readonly VisualElement _combatPip;
        private readonly Label _combatText;
        private readonly VisualElement _feed;
        private readonly Button _menuButton;

        private const int FeedLines = 4;
        /// <summary>
        /// Holds the last seen status. The initial empty value means an empty status at startup
        /// adds nothing to the feed.
        /// </summary>
        private string _lastStatus = "";

        public HudScreen(VisualElement layer, WalkingSkeletonController controller, Action onMenu)
        {
            _controller = controller;

            // The asset must exist at this Resources path, and each queried name below must exist
            // in it.
            var tree = Resources.Load<VisualTreeAsset>("RallavikUi/HudScreen");
            _root = tree.Instantiate();
            _root.pickingMode = PickingMode.Ignore;
            _root.style.flexGrow = 1f;
            _root.style.display = DisplayStyle.None;
            layer.Add(_root);

            _hpFill = _root.Q("hp-fill");
            _hpText = _root.Q<Label>("hp-text");
            _xpFill = _root.Q("xp-fill");
            _xpText = _root.Q<Label>("xp-text");
            _crownsText = _root.Q<Label>("crowns-text");
            _weightText = _root.Q<Label>("weight-text");
            _weaponText = _root.Q<Label>("weapon-text");
            _combatPip = _root.Q("combat-pip");
            _combatText = _root.Q<Label>("combat-text");
            _feed = _root.Q("feed");
            _menuButton = _root.Q<Button>("btn-menu");
            // onMenu may be null; the click is then ignored.
            _menuButton.clicked += () => onMenu?.Invoke();

            var crownsIcon = _root.Q("crowns-icon");
            // The icon is optional and is shown only when its texture loads.
            var crownsTex = Resources.Load<Texture2D>("RallavikUi/Icons/icon_crowns");
            if (crownsTex != null)
            {
                crownsIcon.style.backgroundImage = crownsTex;
                crownsIcon.style.display = DisplayStyle.Flex;
            }
        }

        /// <summary>
        /// Fills the widgets from the controller's HUD state, pushes a changed status line into the
        /// feed, and shows the HUD once the world is ready.
        /// </summary>
        public void Tick()
        {
            var hud = _controller.GetHudState();
            if (hud.Ready) _root.style.display = DisplayStyle.Flex;
            // A negative HP or a non-positive MaxHp counts as unknown, which shows an empty bar
            // and a dash.
            bool hpKnown = hud.Hp >= 0 && hud.MaxHp > 0;
            // For example, Hp 30 of MaxHp 120 gives 25%. Clamping keeps an over-max value at 100%.
            _hpFill.style.width = Length.Percent(hpKnown ? 100f * Mathf.Clamp01((float)hud.Hp / hud.MaxHp) : 0f);
            _hpText.text = hpKnown ? $"{hud.Hp}/{hud.MaxHp}" : "—";
            // A zero XpForNextMilestone gives an empty bar instead of dividing by zero.
            _xpFill.style.width = Length.Percent(hud.XpForNextMilestone > 0
                ? 100f * Mathf.Clamp01((float)hud.XpIntoMilestone / hud.XpForNextMilestone) : 0f);
            _xpText.text = $"Lv {hud.XpMilestone} · {hud.XpIntoMilestone}/{hud.XpForNextMilestone} XP";
            // N0 with the invariant culture adds thousands separators, so 12345 becomes "12,345".
            _crownsText.text = hud.Crowns.ToString("N0", CultureInfo.InvariantCulture);
            // With no positive capacity, only the carried weight is shown.
            _weightText.text = hud.CapacityGrams > 0
                ? $"{Kg(hud.CarriedGrams)} / {Kg(hud.CapacityGrams)} kg"
                : $"{Kg(hud.CarriedGrams)} kg";
            _weaponText.text = hud.WeaponLabel;
            _combatPip.style.display = hud.InCombat ? DisplayStyle.Flex : DisplayStyle.None;
            _combatText.text = hud.InCombat ? "In combat" : "";
            // A repeated identical status adds nothing. An empty status still updates _lastStatus,
            // so the same text can later appear again.
            if (hud.Status != _lastStatus)
            {
                _lastStatus = hud.Status;
                if (!string.IsNullOrEmpty(hud.Status)) PushFeedLine(hud.Status);
            }
        }

        public void SetMenuOpen(bool open) => _menuButton.text = open ? "Map" : "Menu";

        private static string Kg(long grams) =>
            (grams / 10L / 100d).ToString("0.00", CultureInfo.InvariantCulture);

        private void PushFeedLine(string text)
        {
            var line = new Label(text)
            {
                pickingMode = PickingMode.Ignore,
            };
            line.AddToClassList("hud-feed-line");
            line.AddToClassList("cf-font-body");
            line.AddToClassList("hud-feed-enter");
            // The newest line goes to index 0, the top of the feed.
            _feed.Insert(0, line);
            // The enter class is removed 30 ms later, so styles keyed on it can differ between a
            // new line and a settled one.
            line.schedule.Execute(() => line.RemoveFromClassList("hud-feed-enter")).ExecuteLater(30);
            // Walks backward so RemoveAt does not shift indices not yet visited. Indices at or
            // above FeedLines are dropped; indices 1 to 3 get hud-feed-old-1 to hud-feed-old-3,
            // and index 0 gets no age class.
            for (var i = _feed.childCount - 1; i >= 0; i--)
            {
                if (i >= FeedLines)
                {
                    _feed.RemoveAt(i);
                    continue;
                }
                var child = _feed[i];
                child.RemoveFromClassList("hud-feed-old-1");
                child.RemoveFromClassList("hud-feed-old-2");
                child.RemoveFromClassList("hud-feed-old-3");
                if (i > 0)
                {
                    child.AddToClassList($"hud-feed-old-{i}");
                }
            }
        }
    }
}
