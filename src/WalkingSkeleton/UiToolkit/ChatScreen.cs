/*
 * Builds a hidden fullscreen chat panel in the given layer: a header with Close, channel tabs, a
 * scrolling message list, an error status line and an input row. Show makes it visible and forces
 * a redraw. While visible, Tick rebuilds the whole list from ChatState whenever it is dirty;
 * Changed events for the active channel, Show and a successful send all mark it dirty. Sending
 * trims the input and awaits the injected sendAsync, where null means success and any string is
 * shown as the error. Scrolling to the bottom runs through the list's scheduler so it happens
 * after layout, and after a redraw it happens only if the reader was already near the bottom.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;
using WalkingSkeleton.Chat;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// The zoomable chat screen. A fullscreen screen that renders in its own layer.
    /// Channel tabs (general/help/trade), one scrollable per-channel message list (newest
    /// at the bottom, others pass clicks through), and a single-line input + Send for the
    /// active channel.
    ///
    /// Own messages are distinguished structurally (own username styled .chat-name--self),
    /// not by color.
    /// </summary>
    public sealed class ChatScreen
    {
        private static readonly string[] Channels = { "general", "help", "trade" };
        private static readonly string[] ChannelLabels = { "General", "Help", "Trade" };

        private readonly ChatState _state;
        /// <summary>
        /// Given a message's account id, decides whether the message is the local player's. This
        /// picks the self styling and whether the name is clickable.
        /// </summary>
        private readonly Func<string, bool> _isSelf;
        private readonly Action<string> _onSwitchChannel;
        /// <summary>
        /// Resolves to null on success, or to an error text that SetStatus shows.
        /// </summary>
        private readonly Func<string, Task<string>> _sendAsync;
        private readonly WorldContextMenu _contextMenu;
        private readonly Action<string> _openProfile;

        private readonly VisualElement _root;
        private readonly ScrollView _list;
        private readonly Button[] _tabs = new Button[Channels.Length];
        private readonly Label _status;
        private readonly TextField _input;
        private readonly Button _send;

        /// <summary>
        /// Starts false, so nothing is drawn until Show sets it.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// Enter and the Send button both call SubmitAsync. This flag makes every call a no-op
        /// while a send is awaited.
        /// </summary>
        private bool _sending;

        /// <summary>
        /// Reads only the inline display style, which Show and Hide set.
        /// </summary>
        public bool IsVisible => _root.style.display != DisplayStyle.None;

        public ChatScreen(
            VisualElement layer,
            ChatState state,
            Func<string, bool> isSelf,
            Action<string> onSwitchChannel,
            Func<string, Task<string>> sendAsync,
            WorldContextMenu contextMenu,
            Action<string> openProfile)
        {
            _state = state;
            _isSelf = isSelf;
            _onSwitchChannel = onSwitchChannel;
            _sendAsync = sendAsync;
            _contextMenu = contextMenu;
            _openProfile = openProfile;

            _root = new VisualElement { name = "chat-screen" };
            _root.AddToClassList("chat-screen");

            var header = new VisualElement { name = "chat-header" };
            header.AddToClassList("chat-header");
            var title = new Label("Chat") { pickingMode = PickingMode.Ignore };
            title.AddToClassList("chat-title");
            title.AddToClassList("cf-font-display");
            header.Add(title);
            var close = new Button(() => Hide()) { text = "Close" };
            close.AddToClassList("chat-close");
            header.Add(close);
            _root.Add(header);

            var tabs = new VisualElement { name = "chat-screen-tabs", pickingMode = PickingMode.Ignore };
            tabs.AddToClassList("chat-tabs");
            for (var i = 0; i < Channels.Length; i++)
            {
                var channel = Channels[i];
                var label = ChannelLabels[i];
                // As in the bar, a tab click only reports the channel and does not set the
                // highlight itself.
                var tab = new Button(() => _onSwitchChannel(channel)) { text = label };
                tab.AddToClassList("chat-tab");
                _tabs[i] = tab;
                tabs.Add(tab);
            }
            _root.Add(tabs);

            _list = new ScrollView(ScrollViewMode.Vertical) { name = "chat-list" };
            _list.AddToClassList("chat-list");
            _list.horizontalScrollerVisibility = ScrollerVisibility.Hidden;
            _list.verticalScrollerVisibility = ScrollerVisibility.Hidden;
            _root.Add(_list);

            _status = new Label { name = "chat-status", pickingMode = PickingMode.Ignore, text = "" };
            _status.enableRichText = false;
            _status.AddToClassList("chat-status");
            _status.style.display = DisplayStyle.None;
            _root.Add(_status);

            var inputRow = new VisualElement { name = "chat-input-row" };
            inputRow.AddToClassList("chat-input-row");
            _input = new TextField { name = "chat-input" };
            // Caps typed input at 256 characters.
            _input.maxLength = 256;
            _input.AddToClassList("cf-input");
            _input.AddToClassList("chat-input");
            PanelUi.SubmitOnEnter(_input, () => SubmitAsync());
            inputRow.Add(_input);

            _send = new Button(() => SubmitAsync()) { text = "Send" };
            _send.AddToClassList("cf-button");
            _send.AddToClassList("cf-button--gold");
            inputRow.Add(_send);
            _root.Add(inputRow);

            // Starts hidden, so Tick returns early until Show is called.
            _root.style.display = DisplayStyle.None;
            layer.Add(_root);

            // Changes to inactive channels are ignored, so background traffic causes no rebuild.
            state.Changed += channel =>
            {
                if (channel == _state.ActiveChannel)
                {
                    _dirty = true;
                }
            };
        }

        public void Show()
        {
            _root.style.display = DisplayStyle.Flex;
            // Moves the panel above its sibling elements in the layer.
            _root.BringToFront();
            _dirty = true;
            // Draws immediately so the content is present on the same frame the panel appears.
            Tick();
            // Wait a frame so the ScrollView lays out before scrolling to the bottom.
            _list.schedule.Execute(ScrollToBottom);
        }

        public void Hide()
        {
            _root.style.display = DisplayStyle.None;
            // Clears any error left over from a failed send, so reopening starts clean.
            SetStatus(null);
        }

        public void Tick()
        {
            // While hidden, a pending dirty flag is kept. Show sets it again in any case.
            if (!IsVisible || !_dirty)
            {
                return;
            }
            _dirty = false;

            var active = _state.ActiveChannel;
            for (var i = 0; i < Channels.Length; i++)
            {
                _tabs[i].EnableInClassList("chat-tab--active", Channels[i] == active);
            }

            // Measured before Clear, because clearing empties the content and would change the
            // measurement.
            var stickToBottom = IsNearBottom();
            // The whole list is rebuilt on every dirty Tick, so the cost grows with the channel's
            // message count.
            _list.Clear();
            var messages = _state.Messages(active);
            if (messages.Count == 0)
            {
                var empty = new Label("No messages yet. Say hello!") { pickingMode = PickingMode.Ignore };
                empty.enableRichText = false;
                empty.AddToClassList("chat-empty");
                _list.Add(empty);
                // Returns before the scroll step because there is nothing to scroll.
                return;
            }

            foreach (var message in messages)
            {
                // Computed once per message and used for the row, name and body styling.
                var own = _isSelf(message.AccountId);
                var row = new VisualElement { pickingMode = PickingMode.Ignore };
                row.AddToClassList("chat-row-line");
                if (own)
                {
                    row.AddToClassList("chat-row-line--self");
                }

                if (own)
                {
                    // Own messages: own username is a non-interactive Label.
                    var name = new Label($"{message.Username}:") { pickingMode = PickingMode.Ignore };
                    name.enableRichText = false;
                    name.AddToClassList("chat-name");
                    name.AddToClassList("chat-name--self");
                    row.Add(name);
                }
                else
                {
                    // Others' usernames are clickable; everything outside the button passes
                    // clicks through to the screen root.
                    var captured = message.Username;
                    var usernameButton = new Button(() => PromptVisit(captured)) { text = $"{message.Username}:" };
                    usernameButton.AddToClassList("chat-name");
                    row.Add(usernameButton);
                }

                var body = new Label(message.Body) { pickingMode = PickingMode.Ignore };
                body.enableRichText = false;
                body.AddToClassList("chat-body");
                if (own)
                {
                    body.AddToClassList("chat-body--self");
                }
                row.Add(body);

                _list.Add(row);
            }

            if (stickToBottom)
            {
                // Deferred so the newly added rows are laid out before the offset is computed.
                _list.schedule.Execute(ScrollToBottom);
            }
        }

        /// <summary>Opens the context menu for another player's username, offering
        /// "Visit Profile" and "Close".</summary>
        private void PromptVisit(string username)
        {
            // Does nothing without a username or without a context menu.
            if (string.IsNullOrEmpty(username) || _contextMenu == null)
            {
                return;
            }
            // The menu is shown at Vector2.zero, and the Close entry carries no action.
            _contextMenu.Show(
                Vector2.zero,
                username,
                new[]
                {
                    new WorldContextMenu.Entry("Visit Profile", true, () => _openProfile?.Invoke(username)),
                    new WorldContextMenu.Entry("Close", true, null),
                });
        }

        private bool IsNearBottom()
        {
            // Before the first layout pass the heights are NaN. That case counts as near the
            // bottom, as does content shorter than the viewport, so new lists follow incoming
            // messages.
            var viewportHeight = _list.contentViewport.layout.height;
            var contentHeight = _list.contentContainer.layout.height;
            if (float.IsNaN(viewportHeight) || float.IsNaN(contentHeight) || contentHeight <= viewportHeight)
            {
                return true;
            }
            // Allows 80 px of slack. For example, with content 1000 and viewport 400 the bottom
            // offset is 600: an offset of 530 counts as near the bottom, 510 does not.
            return _list.scrollOffset.y >= contentHeight - viewportHeight - 80f;
        }

        private void ScrollToBottom()
        {
            var viewportHeight = _list.contentViewport.layout.height;
            var contentHeight = _list.contentContainer.layout.height;
            if (!float.IsNaN(viewportHeight) && !float.IsNaN(contentHeight) && contentHeight > viewportHeight)
            {
                // The bottom offset is content height minus viewport height. The step is skipped
                // when layout is not ready or the content already fits.
                _list.scrollOffset = new Vector2(0f, contentHeight - viewportHeight);
            }
        }

        private async Task SubmitAsync()
        {
            if (_sending)
            {
                return;
            }
            // A null value becomes empty, so whitespace-only or empty input sends nothing.
            var text = _input.value?.Trim() ?? "";
            if (text.Length == 0)
            {
                return;
            }

            _sending = true;
            // The button is disabled for the duration of the await, in addition to the _sending
            // guard.
            _send.SetEnabled(false);
            SetStatus(null);
            try
            {
                var error = await _sendAsync(text);
                if (error == null)
                {
                    // Clears the input without raising a change event. The list is marked dirty
                    // and a scroll to the bottom is queued so the sent message shows.
                    _input.SetValueWithoutNotify("");
                    _dirty = true;
                    _list.schedule.Execute(ScrollToBottom);
                }
                else
                {
                    // The input is kept on error so the text can be resent.
                    SetStatus(error);
                }
            }
            finally
            {
                // In finally, so the flag and the button are reset even if sendAsync throws.
                _sending = false;
                _send.SetEnabled(true);
            }
        }

        private void SetStatus(string message)
        {
            _status.text = message ?? "";
            // A null or empty message hides the status row completely.
            _status.style.display = string.IsNullOrEmpty(message) ? DisplayStyle.None : DisplayStyle.Flex;
        }
    }
}
