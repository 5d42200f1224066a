/*
 * Builds a menu overlay from a UXML asset in Resources and adds it, hidden, to the given layer.
 * Each time the menu opens it rebuilds a grid of tiles. Panel tiles hide the grid and run that
 * panel's async build into a new element inside a scroll view. The chat, profile and messages
 * tiles close the menu and call back to the caller. Panel objects get this instance and report
 * back through SetStatus, Can, PanelPinned, PanelScroll and Dialogs. A permissions request started
 * in the constructor fills the list used by Can and decides whether the staff button shows.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;
using WalkingSkeleton.Net;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// Menu modal: a tile grid, opening a category replaces the grid in place, and a
    /// persistent back button returns to the grid. Presentation is UI Toolkit.
    /// </summary>
    public sealed class MenuScreen
    {
        readonly GameApiClient _api;
        readonly VisualElement _root;
        readonly VisualElement _gridView;
        readonly VisualElement _panelView;
        readonly ScrollView _panelScroll;
        readonly VisualElement _panelPinned;
        readonly Label _status;
        readonly Label _panelTitle;
        readonly Button _staffButton;
        /// <summary>
        /// Not readonly and null until SetDialogHost runs, so Dialogs returns null before that
        /// call.
        /// </summary>
        DialogHost _dialogs;

        readonly ItemsPanel _items;
        readonly SkillsPanel _skills;
        readonly TravelPanel _travel;
        readonly CraftingPanel _crafting;
        readonly SettingsPanel _settings;
        readonly StaffPanel _staff;
        readonly Action _openChat;
        readonly Action _openProfile;
        readonly Action _openMessages;
        /// <summary>
        /// Starts empty, so Can is false for every permission until ProbeStaffAsync stores a list;
        /// a failed request leaves it empty.
        /// </summary>
        string[] _myPermissions = Array.Empty<string>();

        public MenuScreen(VisualElement layer, WalkingSkeletonController controller, GameApiClient api,
            Action openChat = null, Action openProfile = null, Action openMessages = null)
        {
            _api = api;
            _openChat = openChat;
            _openProfile = openProfile;
            _openMessages = openMessages;

            var asset = Resources.Load<VisualTreeAsset>("RallavikUi/MenuScreen");
            _root = asset.Instantiate();
            // The root itself takes no pointer events while its children still can, and the menu
            // starts hidden until Open.
            _root.pickingMode = PickingMode.Ignore;
            _root.style.flexGrow = 1;
            _root.style.display = DisplayStyle.None;
            layer.Add(_root);

            _gridView = _root.Q("grid-view");
            _panelView = _root.Q("panel-view");
            _panelScroll = _root.Q<ScrollView>("panel-scroll");
            _panelPinned = _root.Q("panel-pinned");
            _status = _root.Q<Label>("menu-status");
            _panelTitle = _root.Q<Label>("panel-title");

            // Close only hides the root; panel content stays until the next Open calls ShowGrid
            // and clears it.
            _root.Q<Button>("btn-close").clicked += Close;
            _root.Q<Button>("btn-back").clicked += ShowGrid;

            var settingsButton = _root.Q<Button>("btn-settings");
            SetIcon(settingsButton, "icon_settings");
            // The lambda reads _settings when clicked, not now, so it is fine that the field is
            // assigned a few lines below.
            settingsButton.clicked += () => OpenPanel("Settings", _settings.BuildAsync);

            _staffButton = _root.Q<Button>("btn-staff");
            SetIcon(_staffButton, "icon_staff");
            _staffButton.clicked += () => OpenPanel("Staff", _staff.BuildAsync);

            // Each panel is handed this instance so it can set the status line, check permissions
            // and fill the pinned and scroll areas.
            _items = new ItemsPanel(controller, api, this);
            _skills = new SkillsPanel(api, this);
            _travel = new TravelPanel(controller, api, this);
            _crafting = new CraftingPanel(controller, api, this);
            _settings = new SettingsPanel(controller, api, this);
            _staff = new StaffPanel(api, this);

            // Not awaited, so the constructor returns at once; until the request finishes, the
            // staff button keeps the display the asset gave it.
            _ = ProbeStaffAsync();
        }

        /// <summary>
        /// Reads the inline display style, which Open sets to Flex and Close sets to None.
        /// </summary>
        public bool IsOpen => _root.style.display == DisplayStyle.Flex;

        public void Toggle()
        {
            if (IsOpen) Close(); else Open();
        }

        /// <summary>Always reopen on the tile grid.</summary>
        public void Open()
        {
            _root.style.display = DisplayStyle.Flex;
            ShowGrid();
        }

        public void Close()
        {
            _root.style.display = DisplayStyle.None;
        }

        internal void SetStatus(string message) { _status.text = message; }

        /// <summary>
        /// An exact match by default string equality, checked by linear search over the stored
        /// list.
        /// </summary>
        internal bool Can(string permission)
        {
            return Array.IndexOf(_myPermissions, permission) >= 0;
        }

        internal VisualElement PanelPinned => _panelPinned;
        internal ScrollView PanelScroll => _panelScroll;
        internal DialogHost Dialogs => _dialogs;

        internal void SetDialogHost(DialogHost dialogs) { _dialogs = dialogs; }

        /// <summary>
        /// Clears whatever the last panel left in the pinned and scroll areas, then rebuilds the
        /// tiles from scratch on every call.
        /// </summary>
        internal void ShowGrid()
        {
            _panelView.style.display = DisplayStyle.None;
            _gridView.style.display = DisplayStyle.Flex;
            _panelPinned.Clear();
            _panelScroll.contentContainer.Clear();
            SetStatus("");
            BuildGrid();
        }

        internal void OpenPanel(string title, Func<VisualElement, Task> build)
        {
            // Swaps the grid for the panel view; the last panel's pinned controls and content are
            // dropped before the new build starts.
            _gridView.style.display = DisplayStyle.None;
            _panelView.style.display = DisplayStyle.Flex;
            _panelTitle.text = title;
            SetStatus("");
            _panelPinned.Clear();
            _panelScroll.contentContainer.Clear();
            // Each build gets its own content element, so a build still loading when the panel is
            // left fills an element that is no longer shown.
            var content = new VisualElement();
            _panelScroll.contentContainer.Add(content);
            _ = RunBuildAsync(build, content);
        }

        /// <summary>
        /// Only GameApiException is turned into a status message, preferring PlayerMessage and
        /// falling back to Message, shortened by PanelUi.Short.
        /// </summary>
        async Task RunBuildAsync(Func<VisualElement, Task> build, VisualElement content)
        {
            try
            {
                await build(content);
            }
            catch (GameApiException ex)
            {
                SetStatus(PanelUi.Short(ex.PlayerMessage ?? ex.Message));
            }
        }

        async Task ProbeStaffAsync()
        {
            try
            {
                var perms = await _api.GetMyPermissionsAsync();
                // A response with a null permissions array is stored as empty, so Can never
                // searches a null array.
                _myPermissions = perms.permissions ?? Array.Empty<string>();
            }
            catch (GameApiException)
            {
            }
            // Runs after success or a caught failure; the button shows only when at least one
            // permission came back, so a failed request hides it.
            _staffButton.style.display = _myPermissions.Length > 0 ? DisplayStyle.Flex : DisplayStyle.None;
        }

        void BuildGrid()
        {
            // Clearing first keeps repeated opens from stacking tiles, since ShowGrid calls this
            // each time.
            _gridView.Clear();
            AddTile("Items", "icon_items", () => OpenPanel("Items", _items.BuildAsync));
            // Nine tiles are added in every case, because each missing callback is replaced by a
            // soon or placeholder tile, which keeps the rest of the tiles in the same positions.
            if (_openMessages != null)
                AddTile("Messages", "icon_messages", () => { Toggle(); _openMessages(); });
            else
                AddSoonTile("Messages", "icon_messages");
            AddTile("Crafting", "icon_crafting", () => OpenPanel("Crafting", _crafting.BuildAsync));
            AddTile("Skills", "icon_skills", () => OpenPanel("Skills", _skills.BuildAsync));
            if (_openProfile != null)
                AddTile("Profile", "icon_character", () => { Toggle(); _openProfile(); });
            else
                AddPlaceholderTile();
            AddPlaceholderTile();
            AddTile("Travel", "icon_travel", () => OpenPanel("Travel", _travel.BuildAsync));
            if (_openChat != null)
                AddTile("Chat", "icon_chat", () => { Toggle(); _openChat(); });
            else
                AddSoonTile("Chat", "icon_chat");
            AddSoonTile("Sigils", "icon_sigils");
            // The lines come after the tiles and are absolutely positioned, so they take no place
            // in the tile flow and draw over the tiles.
            AddGridLine(true, 33.333f);          // vertical divider, left third
            AddGridLine(true, 66.667f);          // vertical divider, right third
            AddGridLine(false, 33.333f);         // horizontal divider, top third
            AddGridLine(false, 66.667f);         // horizontal divider, bottom third
        }

        /// <summary>
        /// The percent sets the left edge for a vertical line or the top edge for a horizontal one;
        /// for example, 33.333 on a vertical line puts its left edge a third of the way across the
        /// grid, and it spans the full height at 4 pixels wide, or 2 on mobile.
        /// </summary>
        void AddGridLine(bool vertical, float percent)
        {
            // Ignoring picking lets clicks on a line reach the tile underneath.
            var line = new VisualElement { pickingMode = PickingMode.Ignore };
            line.AddToClassList("cf-grid-line");
            line.style.position = Position.Absolute;
            float thickness = Application.isMobilePlatform ? 2f : 4f;
            if (vertical)
            {
                line.style.top = 0f;
                line.style.bottom = 0f;
                line.style.left = Length.Percent(percent);
                line.style.width = thickness;
            }
            else
            {
                line.style.left = 0f;
                line.style.right = 0f;
                line.style.top = Length.Percent(percent);
                line.style.height = thickness;
            }
            _gridView.Add(line);
        }

        void AddTile(string label, string icon, Action onOpen, string extraClass = null)
        {
            var tile = MakeTile(label, icon, extraClass);
            // The handler is attached only here; soon and placeholder tiles get none, so clicking
            // them does nothing.
            tile.clicked += onOpen;
            _gridView.Add(tile);
        }

        void AddSoonTile(string label, string icon)
        {
            var tile = MakeTile(label, icon, "cf-tile--soon");
            var soonLabel = new Label("coming soon") { pickingMode = PickingMode.Ignore };
            soonLabel.AddToClassList("cf-tile-soon-caption");
            soonLabel.AddToClassList("cf-font-body");
            tile.Add(soonLabel);
            _gridView.Add(tile);
        }

        void AddPlaceholderTile()
        {
            // Has no icon and no name, only the caption, so it fills a grid slot without pointing
            // at any feature.
            var tile = new Button { text = "" };
            tile.AddToClassList("cf-tile");
            tile.AddToClassList("cf-tile--placeholder");
            var soon = new Label("coming soon") { pickingMode = PickingMode.Ignore };
            soon.AddToClassList("cf-tile-soon-caption");
            soon.AddToClassList("cf-font-body");
            tile.Add(soon);
            _gridView.Add(tile);
        }

        static void SetIcon(VisualElement element, string icon)
        {
            var tex = Resources.Load<Texture2D>($"RallavikUi/Icons/{icon}");
            // A missing texture leaves the element's current background as it is, rather than
            // clearing it.
            if (tex != null) element.style.backgroundImage = tex;
        }

        static Button MakeTile(string label, string icon, string extraClass)
        {
            var button = new Button { text = "" };
            button.AddToClassList("cf-tile");
            if (extraClass != null) button.AddToClassList(extraClass);

            // The icon and label ignore picking so that clicks on them count as clicks on the
            // button.
            var image = new VisualElement { pickingMode = PickingMode.Ignore };
            image.AddToClassList("cf-tile-icon");
            var tex = Resources.Load<Texture2D>($"RallavikUi/Icons/{icon}");
            if (tex != null) image.style.backgroundImage = tex;
            button.Add(image);

            var text = new Label(label) { pickingMode = PickingMode.Ignore };
            text.AddToClassList("cf-tile-label");
            text.AddToClassList("cf-font-display");
            button.Add(text);
            return button;
        }
    }
}
