/*
 * Provides one reusable menu: a full-layer backdrop holding a card with a title, an optional
 * subtitle and a scrolling list of buttons. Show rebuilds the buttons from the entries and reveals
 * the backdrop. Choosing a button hides the menu and then runs its action, while a pointer release
 * on the backdrop hides it and raises Dismissed. Hide changes only visibility and raises nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// Context menu: card centered on screen; the backdrop swallows any outside
    /// click, hides the menu and raises <see cref="Dismissed"/>. Option buttons use
    /// gold command styling.
    /// </summary>
    public sealed class WorldContextMenu
    {
        /// <summary>
        /// Immutable menu row: the label, whether its button is enabled, and the action run after
        /// the menu hides.
        /// </summary>
        public readonly struct Entry
        {
            public readonly string Label;
            public readonly bool Enabled;
            public readonly Action Action;

            public Entry(string label, bool enabled, Action action)
            {
                Label = label;
                Enabled = enabled;
                Action = action;
            }
        }

        /// <summary>
        /// Shown and hidden through its inline display style; IsOpen reads the same style.
        /// </summary>
        private readonly VisualElement _backdrop;
        private readonly VisualElement _card;
        private readonly Label _title;
        private readonly Label _subtitle;
        private readonly ScrollView _list;

        public event Action Dismissed;

        public WorldContextMenu(VisualElement layer)
        {
            _backdrop = new VisualElement { name = "world-menu-backdrop" };
            _backdrop.AddToClassList("cf-context-backdrop");
            // A pointer release outside the card reaches this handler. Dismissed fires only here,
            // not from Hide or from picking an entry.
            _backdrop.RegisterCallback<PointerUpEvent>(_ =>
            {
                Hide();
                Dismissed?.Invoke();
            });
            _backdrop.style.display = DisplayStyle.None;
            layer.Add(_backdrop);

            _card = new VisualElement { name = "world-menu" };
            _card.AddToClassList("cf-context-card");
            // Stopping both pointer down and up on the card keeps clicks on the card and its
            // buttons from reaching the backdrop handler.
            _card.RegisterCallback<PointerDownEvent>(evt => evt.StopPropagation());
            _card.RegisterCallback<PointerUpEvent>(evt => evt.StopPropagation());
            _backdrop.Add(_card);

            _title = new Label { pickingMode = PickingMode.Ignore };
            _title.AddToClassList("cf-context-title");
            _title.AddToClassList("cf-font-display");
            _card.Add(_title);

            _subtitle = new Label { pickingMode = PickingMode.Ignore };
            _subtitle.AddToClassList("cf-context-subtitle");
            _subtitle.AddToClassList("cf-font-body");
            _subtitle.style.fontSize = 12;
            _subtitle.style.opacity = 0.75f;
            _subtitle.style.marginBottom = 4;
            _subtitle.style.whiteSpace = WhiteSpace.Normal;
            // The subtitle starts hidden; Show reveals it only for non-empty text.
            _subtitle.style.display = DisplayStyle.None;
            _card.Add(_subtitle);

            // Both scrollbars are hidden, but the list still scrolls.
            _list = new ScrollView(ScrollViewMode.Vertical)
            {
                name = "world-menu-list",
                horizontalScrollerVisibility = ScrollerVisibility.Hidden,
                verticalScrollerVisibility = ScrollerVisibility.Hidden,
            };
            _list.AddToClassList("cf-context-list");
            _card.Add(_list);
        }

        public bool IsOpen => _backdrop.style.display == DisplayStyle.Flex;

        public void Show(Vector2 screenPosition, string title, params Entry[] entries) =>
            Show(screenPosition, title, null, entries);

        /// <summary>
        /// Subtitle sits under the title, muted; hidden when empty.
        /// </summary>
        public void Show(Vector2 screenPosition, string title, string subtitle, params Entry[] entries)
        {
            _title.text = title;
            bool hasSubtitle = !string.IsNullOrEmpty(subtitle);
            _subtitle.text = subtitle ?? "";
            _subtitle.style.display = hasSubtitle ? DisplayStyle.Flex : DisplayStyle.None;

            // Clearing the list and resetting scroll keeps a reopened menu from showing old
            // buttons or a previous scroll position.
            _list.Clear();
            _list.scrollOffset = Vector2.zero;
            foreach (Entry entry in entries)
            {
                Button button = new Button(() =>
                {
                    // Hiding comes before the action, so an action that calls Show again leaves
                    // the new menu open.
                    Hide();
                    entry.Action?.Invoke();
                })
                {
                    text = entry.Label
                };
                button.AddToClassList("cf-button");
                button.AddToClassList("cf-button--gold");
                button.AddToClassList("cf-context-button");
                button.AddToClassList("cf-font-body-bold");
                // Disabled entries are still listed, but their buttons cannot be clicked.
                button.SetEnabled(entry.Enabled);
                _list.Add(button);
            }

            _backdrop.style.display = DisplayStyle.Flex;
            // Left and top at 50% put the card's corner at the center, and the -50% translate
            // shifts it back by half its own size, centering it whatever its height.
            _card.style.left = Length.Percent(50);
            _card.style.top = Length.Percent(50);
            _card.style.translate = new StyleTranslate(new Translate(
                Length.Percent(-50), Length.Percent(-50)));
        }

        public void Hide()
        {
            _backdrop.style.display = DisplayStyle.None;
        }
    }
}
