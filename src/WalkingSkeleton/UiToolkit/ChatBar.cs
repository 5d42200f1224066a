/*
 * Builds a strip of three channel tabs and a one-line preview of the active channel's latest
 * message, and adds it to the given layer. Clicks on a tab or on the preview are only passed to
 * the constructor's callbacks. ChatState.Changed marks the bar dirty, and Tick, which the owner
 * must call regularly, repaints the tab highlight and the preview only when dirty, so a change
 * appears on the next Tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using WalkingSkeleton.Chat;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// Persistent one-line-preview + tabs strip above the chat input. The active channel's
    /// most recent message shows here; a click on the preview line opens the zoomable chat
    /// screen instead. Tabs switch the active channel.
    /// </summary>
    public sealed class ChatBar
    {
        /// <summary>
        /// Channels and ChannelLabels are parallel arrays. _tabs is filled in the same order, so
        /// Tick can match _tabs[i] with Channels[i]; the two arrays must keep the same length.
        /// </summary>
        private static readonly string[] Channels = { "general", "help", "trade" };
        private static readonly string[] ChannelLabels = { "General", "Help", "Trade" };

        private readonly ChatState _state;
        private readonly Action<string> _onSwitchChannel;
        private readonly VisualElement _root;
        private readonly Label _line;
        private readonly List<Button> _tabs = new();
        /// <summary>
        /// Starts true so the first Tick paints the initial state before any Changed event arrives.
        /// </summary>
        private bool _dirty = true;

        public ChatBar(VisualElement layer, ChatState state, Action<string> onSwitchChannel, Action onOpen)
        {
            _state = state;
            _onSwitchChannel = onSwitchChannel;

            _root = new VisualElement { name = "chat-bar" };
            _root.AddToClassList("chat-bar");

            var tabs = new VisualElement { name = "chat-tabs", pickingMode = PickingMode.Ignore };
            tabs.AddToClassList("chat-tabs");
            for (var i = 0; i < Channels.Length; i++)
            {
                // Copied into locals so each tab's lambda captures its own channel rather than the
                // shared loop index.
                var channel = Channels[i];
                var label = ChannelLabels[i];
                // A click only reports the channel. The highlight moves when ChatState changes
                // ActiveChannel and the next dirty Tick runs.
                var tab = new Button(() => _onSwitchChannel(channel)) { text = label };
                tab.AddToClassList("chat-tab");
                _tabs.Add(tab);
                tabs.Add(tab);
            }
            _root.Add(tabs);

            _line = new Label { name = "chat-bar-line", text = "" };
            // Rich text is off so markup typed into usernames or bodies is shown literally.
            _line.enableRichText = false;
            _line.AddToClassList("chat-bar-line");
            _line.RegisterCallback<ClickEvent>(_ => onOpen());
            _root.Add(_line);

            layer.Add(_root);

            // A change in any channel, active or not, sets the flag.
            state.Changed += _ => _dirty = true;
        }

        public void Tick()
        {
            if (!_dirty)
            {
                return;
            }
            _dirty = false;

            var active = _state.ActiveChannel;
            for (var i = 0; i < Channels.Length; i++)
            {
                _tabs[i].EnableInClassList("chat-tab--active", Channels[i] == active);
            }

            // A null result means the active channel has no message yet. The line then shows a
            // prompt and gets the --empty class.
            var latest = _state.Latest(active);
            if (latest == null)
            {
                _line.text = "No messages yet — tap to chat";
                _line.EnableInClassList("chat-bar-line--empty", true);
            }
            else
            {
                _line.text = $"{latest.Value.Username}: {latest.Value.Body}";
                _line.EnableInClassList("chat-bar-line--empty", false);
            }
        }
    }
}
