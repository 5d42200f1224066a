/*
 * Builds and drives a full-screen mail inbox in UI Toolkit. The constructor assembles a hidden
 * header, status line and scroll list into the given layer, and Show and Hide toggle its display.
 * The list is rebuilt lazily: a change to the controller's mail state, or a Show call, sets a
 * dirty flag, and Tick rebuilds only while the screen is visible and dirty, so Tick must be called
 * regularly for updates to appear. Tapping a row opens a detail card in the shared dialog host,
 * with actions chosen by message kind. Compose, delete and passage replies run as fire-and-forget
 * tasks that report outcomes through the status label or the dialog's error label.
 */
using System.Threading.Tasks;
using UnityEngine.UIElements;
using WalkingSkeleton.Mail;
using WalkingSkeleton.Net;

namespace WalkingSkeleton.UiToolkit
{
    public sealed class MessagesScreen
    {
        private readonly WalkingSkeletonController _controller;
        private readonly GameApiClient _api;
        private readonly DialogHost _dialogs;
        private readonly VisualElement _root;
        private readonly Label _status;
        private readonly ScrollView _list;

        /// <summary>
        /// Visibility is read from the inline display style that the constructor, Show and Hide
        /// set, not from stylesheet rules.
        /// </summary>
        public bool IsVisible => _root.style.display != DisplayStyle.None;
        /// <summary>
        /// Starts true, although Show sets it again, so the first visible Tick always builds the
        /// list.
        /// </summary>
        private bool _dirty = true;

        public MessagesScreen(
            VisualElement layer,
            WalkingSkeletonController controller,
            GameApiClient api,
            DialogHost dialogs)
        {
            _controller = controller;
            _api = api;
            _dialogs = dialogs;
            _root = new VisualElement { name = "messages-screen" };
            _root.AddToClassList("messages-screen");

            var header = new VisualElement();
            header.AddToClassList("messages-header");
            var back = new Button(Hide) { text = "< Back" };
            back.AddToClassList("messages-header-btn");
            back.AddToClassList("cf-font-body-bold");
            header.Add(back);
            var title = new Label("Messages") { pickingMode = PickingMode.Ignore };
            title.AddToClassList("messages-title");
            title.AddToClassList("cf-font-display");
            header.Add(title);
            var compose = new Button(() => ShowCompose()) { text = "Compose" };
            compose.AddToClassList("messages-header-btn");
            compose.AddToClassList("cf-font-body-bold");
            header.Add(compose);
            _root.Add(header);

            _status = new Label("") { pickingMode = PickingMode.Ignore };
            // Rich text is off on every label that can show player-supplied text, so markup tags
            // in names or bodies display literally.
            _status.enableRichText = false;
            _status.AddToClassList("messages-status");
            _root.Add(_status);

            _list = new ScrollView(ScrollViewMode.Vertical);
            _list.horizontalScrollerVisibility = ScrollerVisibility.Hidden;
            _list.verticalScrollerVisibility = ScrollerVisibility.Hidden;
            _list.AddToClassList("messages-list");
            _root.Add(_list);

            // Only flags the list. The rebuild waits for Tick, so several changes before one Tick
            // cause a single rebuild.
            _controller.MailState.Changed += () => _dirty = true;
            // Hidden before it joins the layer, so it only appears once Show is called.
            _root.style.display = DisplayStyle.None;
            layer.Add(_root);
        }

        public void Show()
        {
            _status.text = "";
            // Forces a rebuild on the next Tick even if no mail changed, which also refreshes the
            // relative times.
            _dirty = true;
            _root.style.display = DisplayStyle.Flex;
            // BringToFront moves the root to the end of the layer's children so it draws over its
            // siblings.
            _root.BringToFront();
        }

        public void Hide() => _root.style.display = DisplayStyle.None;

        public void Tick()
        {
            // While hidden, pending changes wait: the flag stays set until the next visible Tick.
            if (!IsVisible || !_dirty)
                return;
            // Cleared before rebuilding, so a Changed event raised after this point still
            // schedules another pass.
            _dirty = false;
            Rebuild();
        }

        private void Rebuild()
        {
            // Every row is recreated from the current state, so no row keeps a stale entry in its
            // click handlers.
            _list.Clear();
            var messages = _controller.MailState.Messages;
            if (messages.Count == 0)
            {
                var empty = new Label("No messages. The realm is quiet.") { pickingMode = PickingMode.Ignore };
                empty.enableRichText = false;
                empty.AddToClassList("mail-empty");
                _list.Add(empty);
                return;
            }

            // Newest first.
            for (var i = messages.Count - 1; i >= 0; i--)
                _list.Add(Row(messages[i]));
        }

        /// <summary>
        /// The row is an empty-text Button, so the whole row opens the detail card. Its labels
        /// ignore picking, so clicks on them reach the row.
        /// </summary>
        private VisualElement Row(MailEntry entry)
        {
            var row = new Button(() => OpenDetail(entry)) { text = "" };
            row.AddToClassList("mail-row");
            // Read mail gets an extra class for styling. It only changes after a rebuild.
            row.EnableInClassList("mail-row--read", entry.Read);

            var text = new VisualElement { pickingMode = PickingMode.Ignore };
            text.AddToClassList("mail-row-text");
            var sender = new Label(entry.SenderUsername) { pickingMode = PickingMode.Ignore };
            sender.enableRichText = false;
            sender.AddToClassList("mail-row-sender");
            sender.AddToClassList("cf-font-body-bold");
            text.Add(sender);
            var snippet = new Label(Snippet(entry.Body)) { pickingMode = PickingMode.Ignore };
            snippet.enableRichText = false;
            snippet.AddToClassList("mail-row-snippet");
            text.Add(snippet);
            row.Add(text);

            var time = new Label(Ago(entry.SentAtUnixMs)) { pickingMode = PickingMode.Ignore };
            time.AddToClassList("mail-row-time");
            row.Add(time);

            // The task is discarded because DeleteAsync reports its own failure in the status
            // line.
            var delete = new Button(() => _ = DeleteAsync(entry.Id)) { text = "Delete" };
            delete.AddToClassList("chat-close");
            row.Add(delete);
            return row;
        }

        private void OpenDetail(MailEntry entry)
        {
            // Only unread mail is marked, and the result is not awaited. The row's read styling
            // changes only once the mail state raises Changed and Tick rebuilds.
            if (!entry.Read)
                _ = _controller.MarkMailReadAsync(new[] { entry.Id });

            var card = new VisualElement();
            card.AddToClassList("cf-dialog-card");
            var sender = new Label(entry.SenderUsername) { pickingMode = PickingMode.Ignore };
            sender.enableRichText = false;
            sender.AddToClassList("cf-dialog-title");
            card.Add(sender);
            var body = new Label(entry.Body) { pickingMode = PickingMode.Ignore };
            body.enableRichText = false;
            body.AddToClassList("mail-detail-body");
            card.Add(body);
            var time = new Label(Ago(entry.SentAtUnixMs)) { pickingMode = PickingMode.Ignore };
            time.AddToClassList("mail-detail-time");
            card.Add(time);

            // Each action button closes the dialog before running its action, so no action runs
            // with the card still open.
            void Action(string text, bool gold, System.Action onPick)
            {
                card.Add(PanelUi.RowButton(text, gold, () =>
                {
                    _dialogs.Close();
                    onPick();
                }));
            }

            // Flag alerts offer a one-tap teleport back to the flag.
            if ((entry.Kind == "flag_attacked" || entry.Kind == "flag_burning")
                && !string.IsNullOrEmpty(entry.FlagId))
            {
                var flagId = entry.FlagId;
                Action("Teleport to Flag", true, () =>
                {
                    // Closes the inbox as well as the dialog before the travel request starts.
                    Hide();
                    _ = _controller.TravelToOwnFlagAsync(flagId);
                });
            }

            // Passage requests can be answered right from the message.
            if (entry.Kind == "passage_request")
            {
                var requester = entry.SenderUsername;
                // Both answers go to the message's sender by username. The message itself is
                // neither deleted nor marked by the reply.
                Action("Grant Passage", true, () => _ = RespondPassageAsync(requester, true));
                Action("Deny", false, () => _ = RespondPassageAsync(requester, false));
            }

            var id = entry.Id;
            Action("Delete", false, () => _ = DeleteAsync(id));
            card.Add(PanelUi.RowButton("Close", false, _dialogs.Close));
            _dialogs.Show(card);
        }

        private async Task RespondPassageAsync(string username, bool grant)
        {
            try
            {
                // Only a state of exactly "granted" reads as granted. Any other state, including
                // one the client doesn't expect, is reported as denied.
                var response = await _api.RespondPassageAsync(username, grant);
                _status.text = response.state == "granted"
                    ? $"{username} may now travel your flags."
                    : $"Passage denied to {username}.";
            }
            catch (GameApiException ex)
            {
                // Falls back to the generic text when the API error carries no player-facing
                // message.
                _status.text = ex.PlayerMessage ?? "That didn't work — try again.";
            }
            catch (System.Exception)
            {
                _status.text = "That didn't work — try again.";
            }
        }

        private async Task DeleteAsync(long id)
        {
            // DeleteMailAsync reports success as a bool. Only failure is shown here; on success
            // the row disappears through the next rebuild.
            if (!await _controller.DeleteMailAsync(id))
                _status.text = "Couldn't delete that message — try again.";
        }

        private void ShowCompose()
        {
            var card = new VisualElement();
            card.AddToClassList("cf-dialog-card");
            var title = new Label("Send Message") { pickingMode = PickingMode.Ignore };
            title.AddToClassList("cf-dialog-title");
            card.Add(title);
            var recipientLabel = new Label("To (player name)") { pickingMode = PickingMode.Ignore };
            recipientLabel.AddToClassList("cf-dialog-body");
            card.Add(recipientLabel);
            var recipient = PanelUi.Input();
            recipient.style.marginRight = 0;
            card.Add(recipient);
            // The body is capped at 500 characters by the field itself.
            var body = new TextField { multiline = true, maxLength = 500 };
            body.AddToClassList("cf-input");
            body.style.height = 160;
            body.style.marginRight = 0;
            body.style.marginTop = 8;
            card.Add(body);
            var error = new Label("") { pickingMode = PickingMode.Ignore };
            error.enableRichText = false;
            error.AddToClassList("cf-dialog-qty-error");
            card.Add(error);
            // Local to this card and shared with SendAsync through the closure, so each opened
            // compose card starts not sending.
            var sending = false;
            var actions = new VisualElement { pickingMode = PickingMode.Ignore };
            actions.AddToClassList("cf-dialog-actions");
            actions.Add(PanelUi.RowButton("Cancel", false, _dialogs.Close));
            actions.Add(PanelUi.RowButton("Send", true, () => _ = SendAsync()));
            card.Add(actions);
            _dialogs.Show(card);
            recipient.Focus();

            async Task SendAsync()
            {
                // A second tap while the first send is running is ignored, so the message goes once.
                if (sending)
                    return;
                // The recipient is trimmed. The body is sent untrimmed but must contain at least
                // one non-whitespace character.
                var to = (recipient.value ?? "").Trim();
                if (to.Length == 0 || string.IsNullOrWhiteSpace(body.value))
                {
                    error.text = "A recipient and a message are required.";
                    return;
                }
                error.text = "Sending…";
                sending = true;
                // SendMailAsync yields null on success or an error text. On success the dialog
                // closes and the inbox status confirms; otherwise the error shows under the
                // fields.
                var failure = await _controller.SendMailAsync(to, body.value);
                sending = false;
                if (failure == null)
                {
                    _dialogs.Close();
                    _status.text = $"Message sent to {to}.";
                }
                else
                    error.text = failure;
            }
        }

        private static string Snippet(string body)
        {
            // Null and empty bodies both give an empty snippet.
            if (string.IsNullOrEmpty(body))
                return "";
            var flattened = body.Replace('\n', ' ');
            // Bodies of up to 70 characters stay whole. A 100-character body becomes its first 67
            // characters plus "…", 68 in all. Only '\n' is flattened, so a '\r' stays in the text.
            return flattened.Length > 70 ? flattened.Substring(0, 67) + "…" : flattened;
        }

        internal static string Ago(long unixMs)
        {
            // A send time ahead of the server clock clamps to zero and shows "now". Units are
            // truncated by the int cast: 59.9 minutes gives "59m", 90 minutes gives TotalHours 1.5
            // and so "1h", and 50 hours gives "2d".
            var span = System.TimeSpan.FromMilliseconds(
                System.Math.Max(0, ServerClock.NowUnixMs - unixMs));
            if (span.TotalMinutes < 1)
                return "now";
            if (span.TotalHours < 1)
                return $"{(int)span.TotalMinutes}m";
            if (span.TotalDays < 1)
                return $"{(int)span.TotalHours}h";
            return $"{(int)span.TotalDays}d";
        }
    }
}
