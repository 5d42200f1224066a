/*
 * A MonoBehaviour that creates one UIDocument with per-platform panel settings, builds four
 * stacked full-screen layers inside a padded safe-area root, and lazily creates each screen on its
 * layer when the game calls the matching Show, Attach or Open method. Screens are created once and
 * reused, and several depend on state set by earlier calls: OpenMessages needs both AttachMail and
 * AttachMenu, and profiles need AttachMenu. Each frame Update handles Escape, registers the panel
 * with UiInputGuard, refreshes safe-area padding, ticks the screens and hides the map overlay
 * while the menu or loading screen is up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    using WalkingSkeleton.Map;
    using WalkingSkeleton.Net;

    /// <summary>
    /// Owns the platform-aware UIDocument: keeps source panels pixel-faithful on iOS and Android
    /// while using logical scaling on large screens, mirrors Unity safe-area insets into UI padding,
    /// and hosts the layer stack.
    /// </summary>
    public sealed class UiRoot : MonoBehaviour
    {
        /// <summary>
        /// Starts as an impossible rect so the first ApplySafeArea comparison never matches and
        /// padding is applied once layout is ready.
        /// </summary>
        private Rect _appliedSafeArea = new(-1, -1, -1, -1);

        private UIDocument _document;
        private VisualElement _safeRoot;
        private VisualElement _layerHud;
        private VisualElement _layerMenu;
        private VisualElement _layerModal;
        private VisualElement _layerLoading;

        private HudScreen _hud;
        private MenuScreen _menu;
        private ChatBar _chatBar;
        private ChatScreen _chat;
        private WalkingSkeletonController _chatController;
        private AuthFlow _auth;
        private string _authServerBaseUrl;
        private string _authEnvironmentName;
        private WalkingSkeletonController _authController;
        private ProfileScreen _profile;
        private GameApiClient _profileApi;
        private WalkingSkeletonController _profileController;
        private MessagesScreen _messages;
        private ToastHost _toasts;
        private WalkingSkeletonController _mailController;
        private WorldContextMenu _contextMenu;

        /// <summary>
        /// Created on first access against the modal layer, so it relies on Build having created
        /// that layer.
        /// </summary>
        public WorldContextMenu ContextMenu => _contextMenu ??= new WorldContextMenu(_layerModal);

        private DialogHost _dialogs;
        /// <summary>
        /// This shared host serves messages, profiles and outside callers; the menu gets a separate
        /// DialogHost below, so a card opened on one does not close the other's.
        /// </summary>
        public DialogHost Dialogs => _dialogs ??= new DialogHost(_layerModal);

        private LoadingScreen _loading;
        /// <summary>
        /// Update reads _loading directly rather than this property, so checking visibility never
        /// creates the screen.
        /// </summary>
        internal LoadingScreen Loading => _loading ??= new LoadingScreen(_layerLoading);

        public void ShowLoading(string status) => Loading.Show(status);
        public void SetLoadingStatus(string status, bool danger = false) => Loading.SetStatus(status, danger);
        public void HideLoading() => Loading.Hide();

        /// <summary>Wires the world renderer so its overlay yields while menu surfaces are open.</summary>
        public void SetMapRenderer(IMapRenderer mapRenderer)
        {
            _mapRenderer = mapRenderer ?? throw new System.ArgumentNullException(nameof(mapRenderer));
        }

        private IMapRenderer _mapRenderer;

        public static UiRoot Attach(GameObject host)
        {
            // Attach is idempotent per GameObject: an existing component is returned as is, and
            // Build runs only on a newly added one.
            UiRoot existing = host.GetComponent<UiRoot>();
            if (existing != null)
            {
                return existing;
            }

            UiRoot root = host.AddComponent<UiRoot>();
            root.Build();
            return root;
        }

        /// <summary>Shows the login/register surface with the given (possibly user-typed) server.</summary>
        public void ShowAuth(string serverBaseUrl, string environmentName, WalkingSkeletonController controller)
        {
            _authServerBaseUrl = serverBaseUrl;
            _authEnvironmentName = environmentName;
            _authController = controller;
            // The server, environment and controller are stored even when a flow already exists,
            // because ShowUpdateRequired may need to build one later; an existing flow keeps the
            // values it was created with. onLoggedIn drops the flow so the next ShowAuth builds a
            // fresh one.
            _auth ??= new AuthFlow(_layerModal, serverBaseUrl, environmentName, controller, Loading, onLoggedIn: () => _auth = null);
        }

        public void ShowUpdateRequired()
        {
            // Reuses an open flow or builds one from the last values ShowAuth stored, which are
            // null if ShowAuth never ran.
            _auth ??= new AuthFlow(_layerModal, _authServerBaseUrl, _authEnvironmentName, _authController, Loading, onLoggedIn: () => _auth = null, updateRequired: true);
            _auth.ShowUpdateRequired();
        }

        /// <summary>Shows the player's own stat strip over the world.</summary>
        public void ShowHud(WalkingSkeletonController controller, System.Action onMenu)
        {
            // Created once; later calls with another controller or callback leave the first HUD in
            // place.
            _hud ??= new HudScreen(_layerHud, controller, onMenu);
        }

        /// <summary>Wires the chat channel strip over the world HUD.</summary>
        public void ShowChatBar(WalkingSkeletonController controller)
        {
            _chatController = controller;
            _chatBar ??= new ChatBar(_layerHud, controller.ChatState, controller.SetActiveChatChannel, onOpen: OpenChat);
        }

        /// <summary>Opens the slide-down chat panel.</summary>
        public void OpenChat()
        {
            // Until ShowChatBar has run there is no controller to build the panel from, so this
            // does nothing.
            if (_chatController == null)
            {
                return;
            }

            _chat ??= new ChatScreen(
                _layerMenu,
                _chatController.ChatState,
                _chatController.IsSelfAccount,
                _chatController.SetActiveChatChannel,
                _chatController.SendChatAsync,
                ContextMenu,
                OpenPlayerProfile);
            _chat.Show();
        }

        /// <summary>Builds the hamburger "more" menu.</summary>
        public void AttachMenu(WalkingSkeletonController controller, GameApiClient api)
        {
            // Runs once; it also stores the API and controller that the profile and messages
            // screens need.
            if (_menu != null)
            {
                return;
            }

            _profileApi = api;
            _profileController = controller;
            _menu = new MenuScreen(_layerMenu, controller, api, OpenChat, OpenOwnProfile, OpenMessages);
            _menu.SetDialogHost(new DialogHost(_layerModal));
        }

        /// <summary>Wires toasts to the controller's mail and friend-presence events,
        /// honoring the notification settings.</summary>
        public void AttachMail(WalkingSkeletonController controller)
        {
            if (_mailController != null)
            {
                return;
            }

            _mailController = controller;
            // The guard above keeps these handlers from being subscribed twice; the notification
            // settings are read on each event, so changes apply without reattaching.
            _toasts ??= new ToastHost(_layerModal, Application.isMobilePlatform);
            controller.MailArrived += entry =>
            {
                if (NotificationPrefs.ShouldToastMail(entry.Kind))
                {
                    _toasts.Show(entry.Body);
                }
            };
            controller.FriendPresenceChanged += (username, online) =>
            {
                if (NotificationPrefs.FriendPresence)
                {
                    _toasts.Show(online ? $"{username} is online." : $"{username} went offline.");
                }
            };
        }

        /// <summary>Opens the Messages surface (direct messages / partner mail / staff mail).</summary>
        public void OpenMessages()
        {
            // Needs AttachMail for the controller and AttachMenu for the API; without either it
            // does nothing.
            if (_mailController == null || _profileApi == null)
            {
                return;
            }

            _messages ??= new MessagesScreen(_layerMenu, _mailController, _profileApi, Dialogs);
            _messages.Show();
        }

        /// <summary>Opens the player's own profile.</summary>
        public void OpenOwnProfile() => EnsureProfileScreen()?.ShowSelf();

        /// <summary>Opens the lighter public profile of another account (name tap in chat).</summary>
        public void OpenPlayerProfile(string username) => EnsureProfileScreen()?.ShowPlayer(username);

        private ProfileScreen EnsureProfileScreen()
        {
            // Returns null until AttachMenu has supplied controller and API, which the
            // null-conditional callers above turn into a no-op.
            if (_profile == null && _profileController != null && _profileApi != null)
            {
                _profile = new ProfileScreen(_layerMenu, _profileController, _profileApi, Dialogs, ContextMenu);
            }

            return _profile;
        }

        /// <summary>Toggles the hamburger menu (leftmost tab control).</summary>
        public void ToggleMenu() => _menu?.Toggle();

        /// <summary>True when the menu's current tier has the given permission.</summary>
        public bool Can(string permission) => _menu?.Can(permission) ?? false;

        /// <summary>
        /// Ensures an EventSystem feeding the document, applies the project PanelSettings template
        /// (cloned with screen-size scaling off mobile), and builds the layer stack.
        /// </summary>
        private void Build()
        {
            EnsureEventSystem();

            GameObject docHost = new GameObject("RallavikUi");
            docHost.transform.SetParent(transform, false);

            _document = docHost.AddComponent<UIDocument>();

            // A missing template is logged and the build still goes on to create the layers.
            PanelSettings template = Resources.Load<PanelSettings>("RallavikUi/RallavikPanelSettings");
            if (template == null)
            {
                Debug.LogError("RallavikPanelSettings missing — run Rallavik/UI/Create UI Assets.");
            }
            else if (Application.isMobilePlatform)
            {
                // Mobile uses the template as is for pixel-faithful panels; elsewhere a copy is
                // scaled, so the shared asset itself is not altered.
                _document.panelSettings = template;
            }
            else
            {
                PanelSettings settings = Instantiate(template);
                settings.scaleMode = PanelScaleMode.ScaleWithScreenSize;
                // With Expand matching, the 720×1280 reference is fitted inside the screen, so on
                // a wider screen the extra width becomes extra panel space instead of cropping.
                settings.referenceResolution = new Vector2Int(720, 1280);
                settings.screenMatchMode = PanelScreenMatchMode.Expand;
                _document.panelSettings = settings;
            }

            VisualElement root = _document.rootVisualElement;
            // The root and layers ignore picking, so only widgets inside them catch pointer input
            // and UiInputGuard does not treat empty space as UI.
            root.pickingMode = PickingMode.Ignore;

            _safeRoot = new VisualElement { name = "safe-root", pickingMode = PickingMode.Ignore };
            _safeRoot.style.flexGrow = 1;
            root.Add(_safeRoot);

            // Later siblings draw above earlier ones, so this order sets stacking: loading over
            // modal over menu over HUD.
            _layerHud = CreateLayer("layer-hud");
            _layerMenu = CreateLayer("layer-menu");
            _layerModal = CreateLayer("layer-modal");
            _layerLoading = CreateLayer("layer-loading");
        }

        private void TickEscapeKey()
        {
            // Keyboard.current is null when no keyboard is connected, so Escape handling is
            // skipped then.
            Keyboard keyboard = Keyboard.current;
            if (keyboard == null || !keyboard.escapeKey.wasPressedThisFrame)
            {
                return;
            }

            // Escape closes the top open surface first: the context menu (on the modal layer, above
            // the rest), then messages, profile, chat. Only when none is open does it toggle the menu.
            if (_contextMenu is { IsOpen: true })
            {
                _contextMenu.Hide();
                return;
            }

            if (_messages is { IsVisible: true })
            {
                _messages.Hide();
                return;
            }

            if (_profile is { IsVisible: true })
            {
                _profile.Hide();
                return;
            }

            if (_chat is { IsVisible: true })
            {
                _chat.Hide();
                return;
            }

            ToggleMenu();
        }

        private static void EnsureEventSystem()
        {
            if (EventSystem.current != null)
            {
                return;
            }

            // Added only when the scene has no current EventSystem, using the Input System UI
            // module to match the input package this class reads from.
            GameObject eventSystemHost = new GameObject("EventSystem");
            eventSystemHost.AddComponent<EventSystem>();
            eventSystemHost.AddComponent<InputSystemUIInputModule>();
        }

        private VisualElement CreateLayer(string layerName)
        {
            VisualElement layer = new VisualElement { name = layerName, pickingMode = PickingMode.Ignore };
            layer.style.position = Position.Absolute;
            layer.style.top = 0;
            layer.style.bottom = 0;
            layer.style.left = 0;
            layer.style.right = 0;
            _safeRoot.Add(layer);
            return layer;
        }

        private void Update()
        {
            if (_document == null)
            {
                return;
            }

            TickEscapeKey();
            // Registered every frame because the panel may not be assigned on the first frames;
            // RegisterPanel skips null and repeats.
            UiInputGuard.RegisterPanel(_document.rootVisualElement.panel);
            ApplySafeArea();

            _hud?.Tick();
            _hud?.SetMenuOpen(_menu?.IsOpen ?? false);
            _chatBar?.Tick();
            _chat?.Tick();
            _messages?.Tick();
            if (_mapRenderer != null)
            {
                // The world overlay is hidden whenever the menu is open or the loading screen
                // shows, and restored once both are gone.
                _mapRenderer.OverlayHidden = (_menu?.IsOpen ?? false) || (_loading?.IsVisible ?? false);
            }
        }

        /// <summary>
        /// Mirrors Unity.Screen.safeArea into the root element padding (pixel → panel space).
        /// Re-applied only when the inset actually changes.
        /// </summary>
        private void ApplySafeArea()
        {
            Rect safe = Screen.safeArea;
            if (safe == _appliedSafeArea)
            {
                return;
            }

            VisualElement root = _document.rootVisualElement;
            float panelWidth = root.resolvedStyle.width;
            float panelHeight = root.resolvedStyle.height;
            // Before the first layout the resolved size is NaN or zero; returning without
            // recording the rect makes the next frame try again.
            if (float.IsNaN(panelWidth) || panelWidth <= 0 || float.IsNaN(panelHeight) || panelHeight <= 0)
            {
                return;
            }

            // Pixel-to-panel scale, e.g. a 720-wide panel on a 1440-pixel screen gives 0.5, so a
            // 60-pixel left inset becomes 30 units of padding.
            float scaleX = panelWidth / Screen.width;
            float scaleY = panelHeight / Screen.height;

            _appliedSafeArea = safe;
            _safeRoot.style.paddingLeft = safe.xMin * scaleX;
            _safeRoot.style.paddingRight = (Screen.width - safe.xMax) * scaleX;
            // Screen.safeArea has its origin at the bottom left, so yMin is the bottom inset and
            // the top inset is height minus yMax, e.g. 2400 − 2300 = 100 pixels.
            _safeRoot.style.paddingBottom = safe.yMin * scaleY;
            _safeRoot.style.paddingTop = (Screen.height - safe.yMax) * scaleY;
        }
    }
}
