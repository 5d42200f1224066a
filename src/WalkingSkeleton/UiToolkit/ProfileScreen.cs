/*
 * Shows a player profile, either the viewer's own or another player's, inside the given layer. The
 * constructor builds the whole element tree once and keeps it hidden until ShowSelf or ShowPlayer
 * opens it. Each open resets the view through Open. LoadAsync then fetches the viewer's own
 * profile every time, because its friend and request lists drive the relation controls, plus the
 * other player's public profile when needed. Render fills the cards, the relation row and the
 * active tab's list. Loads are numbered in _loadVersion so that only the newest one writes to the
 * screen. Every mutating action goes through Run, which shows a busy line, calls the API and then
 * reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;
using WalkingSkeleton.Net;

namespace WalkingSkeleton.UiToolkit
{
    /// Character Sheet — the viewer's or any townsperson's public profile. Reached from the
    /// charbar (self) and from any player's context menu (another player).
    ///
    /// Layout: a headerbar ("< Back" / title / "More"), a paragraph-flow bio, an info card,
    /// a stats card, a collection card with tabs over a scrollable list, and — when viewing someone
    /// you haven't friended — an Add Friend row under the bio.
    ///
    /// Fetches are fire-and-forget on this screen's OWN calls; every card action reloads the
    /// profile itself once it finishes.
    public sealed class ProfileScreen
    {
        /// <summary>
        /// Order matters: SwitchTab maps index 0 to trophies and index 1 to friends, and sends
        /// every other index to the enemies list.
        /// </summary>
        private static readonly string[] Tabs = { "Trophies", "Friends", "Enemies" };

        private readonly WalkingSkeletonController _controller;
        private readonly GameApiClient _api;
        private readonly DialogHost _dialogs;
        private readonly WorldContextMenu _contextMenu;

        private readonly VisualElement _root;
        private readonly Label _title;
        private readonly Label _bio;
        private readonly Label _status;
        private readonly VisualElement _infoCard;
        private readonly VisualElement _statsCard;
        private readonly ScrollView _caseList;
        private readonly Button _more;
        /// <summary>
        /// One button per tab name, indexed the same way as Tabs, so SwitchTab can mark the active
        /// one by position.
        /// </summary>
        private readonly Button[] _tabButtons = new Button[Tabs.Length];
        /// <summary>
        /// Kept across loads and screen opens; Render calls SwitchTab with it, so a reload stays on
        /// the tab the player last chose.
        /// </summary>
        private int _activeTab;
        /// <summary>
        /// Decides which of _mine and _theirs every render step reads from.
        /// </summary>
        private bool _viewingSelf;

        /// Who this screen shows; empty while viewing self.
        private string _viewedUsername = "";
        /// <summary>
        /// Filled only by a finished LoadAsync, so until the first load completes ShowPlayer cannot
        /// recognise the viewer's own name and opens it as another player.
        /// </summary>
        private string _selfUsername = "";

        /// <summary>
        /// The viewer's own profile from the latest accepted load; also the source of the friends,
        /// outgoing and incoming request lists used for relation buttons.
        /// </summary>
        private MyProfileDto _mine;
        /// <summary>
        /// Null while viewing self; reset at the start of each accepted load.
        /// </summary>
        private PublicProfileDto _theirs;
        /// <summary>
        /// Rebuilt from scratch by RenderRelationRow on every render.
        /// </summary>
        private VisualElement _relationRow;

        /// Raised by every load; a load whose number is no longer current drops its result.
        private int _loadVersion;

        /// True while the screen fills the sheet area.
        public bool IsVisible => _root.style.display != DisplayStyle.None;

        /// <summary>
        /// Builds the header, bio, relation row, status line and a scrolling page holding the Info,
        /// Stats and Collection cards, then attaches the hidden root to the layer.
        /// </summary>
        public ProfileScreen(VisualElement layer, WalkingSkeletonController controller, GameApiClient api,
                             DialogHost dialogs, WorldContextMenu contextMenu)
        {
            _controller = controller;
            _api = api;
            _dialogs = dialogs;
            _contextMenu = contextMenu;

            _root = new VisualElement { name = "profile-screen" };
            _root.AddToClassList("profile-screen");

            var header = new VisualElement();
            header.AddToClassList("profile-header");
            // Back only hides the root; it does not bump _loadVersion, so a load still in flight
            // will render into the hidden tree.
            var back = new Button(Hide) { text = "< Back" };
            back.AddToClassList("profile-header-btn");
            back.AddToClassList("cf-font-body-bold");
            header.Add(back);
            // Rich text is turned off on labels that show player-supplied text, so tags in names
            // or bios display literally.
            _title = new Label("") { pickingMode = PickingMode.Ignore };
            _title.enableRichText = false;
            _title.AddToClassList("profile-title");
            _title.AddToClassList("cf-font-display");
            header.Add(_title);
            _more = new Button(ShowMoreMenu) { text = "More" };
            _more.AddToClassList("profile-header-btn");
            _more.AddToClassList("cf-font-body-bold");
            header.Add(_more);
            _root.Add(header);

            _bio = new Label("") { pickingMode = PickingMode.Ignore };
            _bio.enableRichText = false;
            _bio.AddToClassList("profile-bio");
            _root.Add(_bio);

            _relationRow = new VisualElement();
            _relationRow.AddToClassList("profile-relation-row");
            _root.Add(_relationRow);

            _status = new Label("") { pickingMode = PickingMode.Ignore };
            _status.enableRichText = false;
            _status.AddToClassList("profile-status");
            _root.Add(_status);

            // Everything below the fixed chrome scrolls as one page, so small phones can reach the
            // Collection card instead of clipping it.
            var scroll = new ScrollView(ScrollViewMode.Vertical);
            scroll.AddToClassList("profile-scroll");
            scroll.horizontalScrollerVisibility = ScrollerVisibility.Hidden;
            scroll.verticalScrollerVisibility = ScrollerVisibility.Hidden;
            _root.Add(scroll);

            // Card returns the card's body element, so later Clear calls wipe only the lines and
            // keep the card title.
            _infoCard = Card(scroll, "Info");
            _statsCard = Card(scroll, "Stats");

            // Collection card: tabs over a scrollable list that scrolls within itself.
            var collection = new VisualElement();
            collection.AddToClassList("cf-card");
            collection.AddToClassList("profile-card");

            var tabs = new VisualElement();
            tabs.AddToClassList("profile-tabs");
            for (var i = 0; i < Tabs.Length; i++)
            {
                // Copies the loop variable so each button's lambda captures its own index rather
                // than the final value of i.
                var index = i;
                var button = new Button(() => SwitchTab(index)) { text = Tabs[i] };
                button.AddToClassList("profile-tab");
                _tabButtons[i] = button;
                tabs.Add(button);
            }
            collection.Add(tabs);

            _caseList = new ScrollView(ScrollViewMode.Vertical);
            _caseList.AddToClassList("profile-case-list");
            _caseList.horizontalScrollerVisibility = ScrollerVisibility.Hidden;
            _caseList.verticalScrollerVisibility = ScrollerVisibility.Hidden;
            collection.Add(_caseList);
            scroll.Add(collection);

            // Starts hidden; IsVisible reads this same display style.
            _root.style.display = DisplayStyle.None;
            layer.Add(_root);
        }

        /// Open the logged-in player's own profile.
        public void ShowSelf()
        {
            _viewingSelf = true;
            _viewedUsername = "";
            // Open resets the view before the load begins, so stale data from a previous profile
            // never shows while fetching.
            Open("Profile");
            // The task is discarded; LoadAsync catches every exception itself, so nothing goes
            // unobserved.
            _ = LoadAsync();
        }

        /// Open another player's public profile by exact username.
        public void ShowPlayer(string username)
        {
            // Case-insensitive match, so "Alice" and "alice" both route to the self view once
            // _selfUsername is known.
            if (!string.IsNullOrEmpty(_selfUsername) &&
                string.Equals(username, _selfUsername, StringComparison.OrdinalIgnoreCase))
            {
                ShowSelf();
                return;
            }

            _viewingSelf = false;
            _viewedUsername = username;
            Open(username);
            _ = LoadAsync();
        }

        public void Hide()
        {
            _root.style.display = DisplayStyle.None;
        }

        // ---------------------------------------------------------------- render

        /// Reset to a blank and take over the sheet area, before either entry
        /// point's load starts.
        private void Open(string title)
        {
            _title.text = title;
            _bio.text = "";
            _status.text = "Loading…";
            _infoCard.Clear();
            _statsCard.Clear();
            _caseList.Clear();
            _root.style.display = DisplayStyle.Flex;
            _root.BringToFront();
        }

        /// <summary>
        /// The latest load wins. A call that arrives while another is in flight starts its own
        /// load, and the older one drops whatever it fetches, so the screen shows what was asked
        /// for last.
        /// </summary>
        private async Task LoadAsync()
        {
            // Each call takes a new number; after each await the number is compared again, so a
            // slower older load returns without touching the fields or the UI.
            var version = ++_loadVersion;
            try
            {
                // The own profile is fetched even when viewing someone else, because
                // RenderRelationRow and ShowMoreMenu need its friend and request lists.
                var mine = await _api.GetMyProfileAsync();
                if (version != _loadVersion)
                {
                    return;
                }
                _mine = mine;
                // Refreshes the name ShowPlayer uses to redirect to the self view; a null username
                // becomes empty.
                _selfUsername = _mine.username ?? "";

                // Cleared before the second fetch so a self view never keeps another player's
                // data.
                _theirs = null;
                if (!_viewingSelf)
                {
                    var theirs = await _api.GetPublicProfileAsync(_viewedUsername);
                    if (version != _loadVersion)
                    {
                        return;
                    }
                    _theirs = theirs;
                }

                _status.text = "";
                Render();
            }
            catch (GameApiException ex)
            {
                // A superseded load fails silently; the newer one owns the status line.
                if (version != _loadVersion)
                {
                    return;
                }
                // A 404 from the public-profile call is shown as a private profile; other API
                // errors show the server's player message if there is one.
                _status.text = ex.StatusCode == 404
                    ? "This player keeps their profile private."
                    : ex.PlayerMessage ?? "Couldn't load the profile — try again.";
            }
            catch (Exception ex)
            {
                if (version != _loadVersion)
                {
                    return;
                }
                Debug.LogException(ex);
                _status.text = "Couldn't load the profile — try again.";
            }
        }

        private void Render()
        {
            // Assumes _mine is set, and _theirs is also set when not viewing self; LoadAsync only
            // calls Render after assigning both.
            var owner = _viewingSelf ? _mine.username : _theirs.username;
            var gender = _viewingSelf ? _mine.gender : _theirs.gender;
            var bio = _viewingSelf ? _mine.bio : _theirs.bio;
            var active = _viewingSelf ? _mine.lastActiveAt : _theirs.lastActiveAt;
            var crowns = _viewingSelf ? _mine.crowns : _theirs.crowns;
            // The own profile and the public profile name this count differently (flags versus
            // flagsOwned).
            var flags = _viewingSelf ? _mine.flags : _theirs.flagsOwned;
            var level = _viewingSelf ? _mine.level : _theirs.level;

            _title.text = owner ?? "";

            var hasBio = !string.IsNullOrEmpty(bio);
            // An empty bio on the viewer's own profile gets a hint pointing to the More menu; on
            // another player's profile it stays blank, and the empty style class is toggled either
            // way.
            _bio.text = hasBio ? bio : (_viewingSelf ? "No bio yet — More ▸ Edit Bio." : "");
            _bio.EnableInClassList("profile-bio--empty", !hasBio);

            _infoCard.Clear();
            // City and Kingdom always show a dash placeholder; no profile field feeds them.
            AddLine(_infoCard, "City", "—");
            AddLine(_infoCard, "Kingdom", "—");
            AddLine(_infoCard, "Last Active", FormatLastActive(active));
            AddLine(_infoCard, "Gender", Capitalize(gender));

            _statsCard.Clear();
            // "N0" adds group separators with no decimals, e.g. 12345 becomes "12,345" under an
            // en-US culture.
            AddLine(_statsCard, "Crowns", crowns.ToString("N0"));
            AddLine(_statsCard, "Flags", flags.ToString("N0"));
            AddLine(_statsCard, "Level", level.ToString());

            RenderRelationRow();
            // Re-renders the list for the remembered tab, since Open cleared _caseList.
            SwitchTab(_activeTab);
        }

        /// The Add Friend row under the bio — shown only when viewing someone you are neither
        /// friends with nor have a pending request to.
        private void RenderRelationRow()
        {
            _relationRow.Clear();
            // Hidden by default, so every early return below leaves no stale buttons behind.
            _relationRow.style.display = DisplayStyle.None;

            // No row for the self view, before the own profile has loaded, or without a target
            // name.
            if (_viewingSelf || _mine == null || string.IsNullOrEmpty(_viewedUsername))
            {
                return;
            }

            var name = _viewedUsername;
            // Nothing to offer if already friends or a request is already outgoing; removal and
            // cancel live in the More menu instead.
            if (Has(_mine.friends, name) || Has(_mine.outgoingRequests, name))
            {
                return;
            }

            _relationRow.style.display = DisplayStyle.Flex;

            // An incoming request from this player replaces Add Friend with accept and decline
            // buttons.
            if (Has(_mine.incomingRequests, name))
            {
                _relationRow.Add(PanelUi.RowButton("Accept Friend Request", true, () => RespondAsync(name, true)));
                _relationRow.Add(PanelUi.RowButton("Decline", false, () => RespondAsync(name, false)));
                return;
            }

            _relationRow.Add(PanelUi.RowButton("Add Friend", true, () => SendFriendRequestAsync(name)));
        }

        private void SwitchTab(int index)
        {
            _activeTab = index;
            for (var i = 0; i < _tabButtons.Length; i++)
            {
                // Only the clicked index gets the active class; all other tab buttons lose it.
                _tabButtons[i].EnableInClassList("profile-tab--active", i == index);
            }

            _caseList.Clear();
            switch (index)
            {
                case 0: RenderTrophies(); break;
                case 1: RenderFriends(); break;
                // Index 2, and any index past the named tabs, lands here and shows enemies.
                default:
                    // Null-conditional because tabs can be clicked while the first load is pending
                    // and _mine is still null.
                    RenderNames(_viewingSelf ? _mine?.enemies : _theirs?.enemies,
                        "No enemies. The realm is peaceful — for now.");
                    break;
            }
        }

        private void RenderTrophies()
        {
            // Trophies come from whichever profile is shown; null and empty arrays are treated
            // alike.
            var trophies = _viewingSelf ? _mine?.trophies : _theirs?.trophies;
            if (trophies == null || trophies.Length == 0)
            {
                _caseList.Add(Empty(_viewingSelf
                    ? "Nothing on display yet — More ▸ Add Trophy."
                    : "Nothing on display yet."));
                return;
            }

            foreach (var trophy in trophies)
            {
                // The display name falls back to the raw definitionId when the content lookup
                // gives nothing.
                var def = _controller.ContentItemDetail(trophy.definitionId);
                var name = string.IsNullOrEmpty(def?.displayName) ? trophy.definitionId : def.displayName;
                // A "+0" or missing tier adds no suffix; otherwise it is appended, e.g. tier "+2"
                // turns "Sword" into "Sword +2".
                var suffix = string.IsNullOrEmpty(trophy.displayTier) || trophy.displayTier == "+0"
                    ? ""
                    : " " + trophy.displayTier;

                var row = new VisualElement();
                row.AddToClassList("profile-entry");

                var entryIcon = new VisualElement { pickingMode = PickingMode.Ignore };
                entryIcon.AddToClassList("profile-entry-icon");
                ApplyItemIcon(entryIcon, trophy.definitionId, def?.artHash);
                row.Add(entryIcon);

                var entryLabel = new Label(name + suffix) { pickingMode = PickingMode.Ignore };
                entryLabel.enableRichText = false;
                entryLabel.AddToClassList("profile-entry-label");
                row.Add(entryLabel);

                // Only the owner can remove trophies, so other players' trophy rows have no
                // button.
                if (_viewingSelf)
                {
                    // Captured per row so each Remove button targets its own trophy instance.
                    var instanceId = trophy.itemInstanceId;
                    var remove = new Button(() => RemoveTrophyAsync(instanceId)) { text = "Remove" };
                    remove.AddToClassList("chat-close");
                    row.Add(remove);
                }
                _caseList.Add(row);
            }
        }

        private void RenderFriends()
        {
            // Pending requests exist only on the viewer's own profile, so another player's Friends
            // tab lists friends alone.
            if (_viewingSelf)
            {
                // Pending requests pin to the top, each with its own decline/accept.
                foreach (var username in _mine?.incomingRequests ?? Array.Empty<string>())
                {
                    var row = NameRow(username, " wants to be friends");
                    var accept = PanelUi.RowButton("Accept", true, () => RespondAsync(username, true));
                    accept.style.minWidth = 0;
                    row.Add(accept);
                    var decline = PanelUi.RowButton("Decline", false, () => RespondAsync(username, false));
                    decline.style.minWidth = 0;
                    row.Add(decline);
                    _caseList.Add(row);
                }

                foreach (var username in _mine?.outgoingRequests ?? Array.Empty<string>())
                {
                    _caseList.Add(NameRow(username, " — request sent"));
                }
            }

            // When both pending lists are empty this is the only content; on a self view it
            // follows the pending rows.
            var names = _viewingSelf ? _mine?.friends : _theirs?.friends;
            if (names != null && names.Length > 0)
            {
                foreach (var username in names)
                {
                    _caseList.Add(NameRow(username, ""));
                }
                // Returning here skips the empty placeholder that would otherwise be added below.
                return;
            }

            // The placeholder appears only when no pending rows were added either; e.g. one
            // outgoing request and zero friends shows just that request row.
            if (_caseList.childCount == 0)
            {
                _caseList.Add(Empty("No friends yet."));
            }
        }

        private void RenderNames(string[] names, string emptyText)
        {
            if (names == null || names.Length == 0)
            {
                _caseList.Add(Empty(emptyText));
                return;
            }

            foreach (var username in names)
            {
                _caseList.Add(NameRow(username, ""));
            }
        }

        private VisualElement NameRow(string username, string note)
        {
            // The row itself is a Button with empty text, so the whole row is clickable while only
            // the child labels are visible.
            var row = new Button(() => PromptVisit(username)) { text = "" };
            row.AddToClassList("profile-entry");

            var label = new Label(username) { pickingMode = PickingMode.Ignore };
            label.enableRichText = false;
            label.AddToClassList("profile-entry-label");
            row.Add(label);

            if (!string.IsNullOrEmpty(note))
            {
                var noteLabel = new Label(note) { pickingMode = PickingMode.Ignore };
                noteLabel.enableRichText = false;
                noteLabel.AddToClassList("profile-entry-note");
                row.Add(noteLabel);
            }

            return row;
        }

        private void PromptVisit(string username)
        {
            // No menu without a name or a context menu to show it in.
            if (string.IsNullOrEmpty(username) || _contextMenu == null)
            {
                return;
            }

            // Shown at Vector2.zero; Cancel has a null action, so picking it does nothing beyond
            // whatever the menu does on any pick.
            _contextMenu.Show(Vector2.zero, username, new[]
            {
                new WorldContextMenu.Entry("Visit Profile", true, () => ShowPlayer(username)),
                new WorldContextMenu.Entry("Cancel", true, null),
            });
        }

        private static Label Empty(string text)
        {
            var label = new Label(text) { pickingMode = PickingMode.Ignore };
            label.enableRichText = false;
            label.AddToClassList("profile-empty");
            return label;
        }

        /// <summary>
        /// The title is added to the card before the body, so the title always sits above the lines
        /// added later.
        /// </summary>
        private static VisualElement Card(VisualElement parent, string title)
        {
            var card = new VisualElement();
            card.AddToClassList("cf-card");
            card.AddToClassList("profile-card");

            var header = new Label(title) { pickingMode = PickingMode.Ignore };
            header.AddToClassList("profile-card-title");
            header.AddToClassList("cf-font-display");
            parent.Add(card);
            card.Add(header);

            var body = new VisualElement { pickingMode = PickingMode.Ignore };
            card.Add(body);
            return body;
        }

        /// <summary>
        /// The key label keeps rich text on; callers here pass only fixed key names, while values
        /// may carry player data and have rich text off.
        /// </summary>
        private static void AddLine(VisualElement card, string key, string value)
        {
            var line = new VisualElement { pickingMode = PickingMode.Ignore };
            line.AddToClassList("profile-line");

            var keyLabel = new Label(key) { pickingMode = PickingMode.Ignore };
            keyLabel.AddToClassList("profile-line-key");
            line.Add(keyLabel);

            var valueLabel = new Label(value) { pickingMode = PickingMode.Ignore };
            valueLabel.enableRichText = false;
            valueLabel.AddToClassList("profile-line-value");
            line.Add(valueLabel);

            card.Add(line);
        }

        /// <summary>
        /// Sets the item sprite if it is already available; otherwise it shows the shared item icon
        /// sheet and, when an art hash exists, polls until the sprite resolves.
        /// </summary>
        private void ApplyItemIcon(VisualElement icon, string definitionId, string artHash)
        {
            var sprite = _controller.ItemSpriteFor(definitionId, artHash);
            if (sprite != null)
            {
                icon.style.backgroundImage = new StyleBackground(sprite);
                return;
            }

            // Loaded from Resources on every call that misses a sprite; a missing sheet simply
            // leaves the background unset.
            var sheet = Resources.Load<Texture2D>("RallavikUi/Icons/icon_items");
            if (sheet != null)
            {
                icon.style.backgroundImage = new StyleBackground(sheet);
            }

            // Without an art hash no later sprite is expected, so no polling is scheduled.
            if (string.IsNullOrEmpty(artHash))
            {
                return;
            }

            // Rechecks every InventoryRow.ArtPollMs and stops as soon as ItemSpriteFor returns a
            // sprite.
            icon.schedule.Execute(() =>
            {
                var resolved = _controller.ItemSpriteFor(definitionId, artHash);
                if (resolved != null)
                {
                    icon.style.backgroundImage = new StyleBackground(resolved);
                }
            }).Every(InventoryRow.ArtPollMs).Until(() => _controller.ItemSpriteFor(definitionId, artHash) != null);
        }

        // ---------------------------------------------------------------- actions

        private void ShowMoreMenu()
        {
            // The dialog is built fresh each time, so its buttons reflect the friend state from
            // the latest load.
            var card = new VisualElement();
            card.AddToClassList("cf-dialog-card");

            var title = new Label(_viewingSelf ? "Your Profile" : _viewedUsername) { pickingMode = PickingMode.Ignore };
            title.enableRichText = false;
            title.AddToClassList("cf-dialog-title");
            card.Add(title);

            // Each option closes the dialog before running its action, so any dialog the action
            // opens is not closed by this click.
            void Add(string text, bool gold, Action onPick)
            {
                card.Add(PanelUi.RowButton(text, gold, () =>
                {
                    _dialogs.Close();
                    onPick();
                }));
            }

            if (_viewingSelf)
            {
                Add("Edit Bio", true, ShowEditBio);
                // Wrapped in a lambda because the Action parameter cannot take the Task-returning
                // method directly; the task is dropped.
                Add("Add Trophy", false, () => PickTrophyAsync());
            }
            else if (_mine != null)
            {
                var name = _viewedUsername;
                if (Has(_mine.friends, name))
                {
                    // Removing a friend and cancelling an outgoing request both use the same
                    // RemoveFriendAsync call.
                    Add("Remove Friend", false, () => RemoveFriendAsync(name));
                }
                else if (Has(_mine.outgoingRequests, name))
                {
                    Add("Cancel Friend Request", false, () => RemoveFriendAsync(name));
                }
                else if (Has(_mine.incomingRequests, name))
                {
                    Add("Accept Friend Request", true, () => RespondAsync(name, true));
                    Add("Decline Friend Request", false, () => RespondAsync(name, false));
                }
                else
                {
                    Add("Add Friend", true, () => SendFriendRequestAsync(name));
                }
            }

            card.Add(PanelUi.RowButton("Cancel", false, _dialogs.Close));
            _dialogs.Show(card);
        }

        private void ShowEditBio()
        {
            var card = new VisualElement();
            card.AddToClassList("cf-dialog-card");

            var title = new Label("Edit Bio") { pickingMode = PickingMode.Ignore };
            title.AddToClassList("cf-dialog-title");
            card.Add(title);

            var body = new Label("Up to 1,000 characters. Everyone can read it.") { pickingMode = PickingMode.Ignore };
            body.AddToClassList("cf-dialog-body");
            card.Add(body);

            // Multiline so the paragraph can be edited, not re-typed blind.
            var field = new TextField { multiline = true, maxLength = 1000 };
            field.AddToClassList("cf-input");
            field.style.height = 180;
            field.style.marginRight = 0;
            // Starts from the current bio; a null bio or an unloaded profile gives an empty field.
            field.value = _mine?.bio ?? "";
            card.Add(field);

            var actions = new VisualElement { pickingMode = PickingMode.Ignore };
            actions.AddToClassList("cf-dialog-actions");
            actions.Add(PanelUi.RowButton("Cancel", false, _dialogs.Close));
            // field.value is read when Save is clicked, not when the button is built.
            actions.Add(PanelUi.RowButton("Save", true, () => SaveBioAsync(field.value)));
            card.Add(actions);

            _dialogs.Show(card);
            // Focus is called after Show so the field is already in the dialog's tree.
            field.Focus();
        }

        private async Task SaveBioAsync(string bio)
        {
            // The editor is closed before saving so the status line under it is visible during the
            // call.
            _dialogs.Close();
            await Run("Saving bio…", () => _api.UpdateBioAsync(bio ?? ""));
        }

        private async Task PickTrophyAsync()
        {
            // Only items the player owns, so every offered trophy can be displayed.
            PlatformItemsResponse items;
            try
            {
                // Uses the screen's status line while the item list is fetched.
                _status.text = "Fetching your items…";
                items = await _api.GetPlatformItemsAsync();
                _status.text = "";
            }
            catch (GameApiException ex)
            {
                _status.text = ex.PlayerMessage ?? "Couldn't read your items — try again.";
                return;
            }

            // One stack = one instanceId, so filtering by id alone catches every owned copy
            // already on display.
            var alreadyShown = new HashSet<string>(
                (_mine?.trophies ?? Array.Empty<ProfileTrophyDto>()).Select(t => t.itemInstanceId),
                StringComparer.OrdinalIgnoreCase);
            // Drops items without an instance id, since AddTrophyAsync needs one, and items
            // already on display.
            var inventory = (items.items ?? Array.Empty<PlatformItemDto>())
                .Where(i => !string.IsNullOrEmpty(i.itemInstanceId) && !alreadyShown.Contains(i.itemInstanceId))
                .ToList();

            var card = new VisualElement();
            card.AddToClassList("cf-dialog-card");

            var title = new Label("Add Trophy") { pickingMode = PickingMode.Ignore };
            title.AddToClassList("cf-dialog-title");
            card.Add(title);

            // When nothing is left to offer, the dialog shows a short message instead of a list.
            if (inventory.Count == 0)
            {
                var body = new Label("No items left to show off.") { pickingMode = PickingMode.Ignore };
                body.AddToClassList("cf-dialog-body");
                card.Add(body);
            }
            else
            {
                var scroll = new ScrollView(ScrollViewMode.Vertical);
                scroll.horizontalScrollerVisibility = ScrollerVisibility.Hidden;
                scroll.verticalScrollerVisibility = ScrollerVisibility.Hidden;
                // Caps the list height so a large inventory scrolls inside the dialog.
                scroll.style.maxHeight = 560;

                foreach (var item in inventory)
                {
                    var def = _controller.ContentItemDetail(item.definitionId);
                    var name = string.IsNullOrEmpty(def?.displayName) ? item.definitionId : def.displayName;
                    var suffix = string.IsNullOrEmpty(item.displayTier) || item.displayTier == "+0"
                        ? ""
                        : " " + item.displayTier;
                    var instanceId = item.itemInstanceId;

                    // Picking an item closes the dialog and hands off to Run, which adds the
                    // trophy and reloads.
                    var row = new Button(() =>
                    {
                        _dialogs.Close();
                        _ = Run("Adding trophy…", () => _api.AddTrophyAsync(instanceId));
                    }) { text = "" };
                    row.AddToClassList("profile-entry");

                    var icon = new VisualElement { pickingMode = PickingMode.Ignore };
                    icon.AddToClassList("profile-entry-icon");
                    ApplyItemIcon(icon, item.definitionId, def?.artHash);
                    row.Add(icon);

                    var label = new Label(name + suffix) { pickingMode = PickingMode.Ignore };
                    label.enableRichText = false;
                    label.AddToClassList("profile-entry-label");
                    row.Add(label);

                    scroll.Add(row);
                }
                card.Add(scroll);
            }

            var actions = new VisualElement { pickingMode = PickingMode.Ignore };
            actions.AddToClassList("cf-dialog-actions");
            actions.Add(PanelUi.RowButton("Close", false, _dialogs.Close));
            card.Add(actions);
            _dialogs.Show(card);
        }

        /// <summary>
        /// Each wrapper below pairs a busy text with one API call and relies on Run for error text
        /// and the reload.
        /// </summary>
        private Task RemoveTrophyAsync(string itemInstanceId)
            => Run("Removing trophy…", () => _api.RemoveTrophyAsync(itemInstanceId));

        private Task SendFriendRequestAsync(string username)
            => Run("Sending request…", () => _api.SendFriendRequestAsync(username));

        private Task RespondAsync(string username, bool accept)
            => Run(accept ? "Accepting…" : "Declining…", () => _api.RespondFriendRequestAsync(username, accept));

        private Task RemoveFriendAsync(string username)
            => Run("Removing…", () => _api.RemoveFriendAsync(username));

        /// Shows a state line, runs one action, then reloads — every button here is the same
        /// "mutate → refresh" shape.
        private async Task Run(string busyText, Func<Task> action)
        {
            // API errors show the server's player message when present; any other exception is
            // logged and gets a generic message.
            try
            {
                // Set before the await so it shows for the whole call.
                _status.text = busyText;
                await action();
                _status.text = "";
            }
            catch (GameApiException ex)
            {
                _status.text = ex.PlayerMessage ?? "That didn't work — try again.";
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                _status.text = "That didn't work — try again.";
            }

            // A successful reload clears the status line, so a failure's text is put back after it.
            var failure = _status.text;
            // Runs after both success and failure, so the screen reflects the server state either
            // way.
            await LoadAsync();
            // After a success, failure is empty and the reload's own result stands; if both the
            // action and the reload fail, the action's message wins.
            if (failure.Length > 0)
            {
                _status.text = failure;
            }
        }

        /// <summary>
        /// Null lists count as "not present"; matching ignores case, like ShowPlayer's own-name
        /// check.
        /// </summary>
        private static bool Has(string[] names, string username)
            => names != null && names.Any(n => string.Equals(n, username, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Uppercases only the first character, e.g. "female" becomes "Female", and shows a dash
        /// for a null or empty value.
        /// </summary>
        private static string Capitalize(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "—";
            }
            return char.ToUpperInvariant(value[0]) + value.Substring(1);
        }

        /// Last Active in player-facing words rather than a raw timestamp.
        internal static string FormatLastActive(string isoTimestamp)
        {
            // Missing or unparseable timestamps show a dash instead of throwing.
            if (string.IsNullOrEmpty(isoTimestamp) || !DateTimeOffset.TryParse(isoTimestamp, out var when))
            {
                return "—";
            }

            // Negative ages, from timestamps ahead of ServerClock, are clamped to zero and so read
            // "Just now".
            var age = TimeSpan.FromMilliseconds(Math.Max(0, ServerClock.NowUnixMs - when.ToUnixTimeMilliseconds()));
            // Ages under two minutes read "Just now", so the minute count below is always at least
            // 2; e.g. 90 seconds gives "Just now" and 45 minutes gives "45 minutes ago".
            if (age.TotalMinutes < 2)
            {
                return "Just now";
            }
            if (age.TotalHours < 1)
            {
                return $"{(int)age.TotalMinutes} minutes ago";
            }
            // Counts are truncated, not rounded: 5 h 50 min gives "5 hours ago", and 29.9 days
            // gives "29 days ago".
            if (age.TotalDays < 1)
            {
                return $"{(int)age.TotalHours} hours ago";
            }
            if (age.TotalDays < 30)
            {
                return $"{(int)age.TotalDays} days ago";
            }

            // From 30 days on, the timestamp is shown as a local calendar date.
            return when.ToLocalTime().ToString("M/d/yyyy");
        }
    }
}
