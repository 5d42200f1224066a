/*
 * Drives the whole sign-in surface from one backdrop and one card. The constructor builds both
 * elements and, unless an update is required, creates a GameApiClient and starts RestoreAsync,
 * which chooses the first card. Each Show method empties the card through Begin and rebuilds it,
 * and each submit button runs Refused and then RunAsync. These two share the _busy flag, the
 * current _error label and the _api client, which is rebuilt when the typed server changes. A
 * successful request either opens the next card or calls Enter, which passes _api to the
 * controller.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;
using WalkingSkeleton.Net;
using WalkingSkeleton.Security;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// The sign-in surface: restores a stored session, or signs in, registers, verifies the email
    /// and resets a forgotten password, then hands the signed-in client to the controller. One card
    /// at a time on the modal layer; the server address on the forms may be typed over.
    /// </summary>
    public sealed class AuthFlow
    {
        /// <summary>
        /// Read only in RestoreAsync, where it is migrated and then deleted.
        /// </summary>
        private const string PrefLegacyRefreshToken = "cf_refresh_token";
        /// <summary>
        /// Array order sets the chip order. Each chip label upper-cases the first letter, so
        /// "female" becomes "Female".
        /// </summary>
        private static readonly string[] Genders = { "female", "male" };

        private readonly VisualElement _root;
        private readonly VisualElement _card;
        private readonly string _environmentName;
        private readonly WalkingSkeletonController _controller;
        private readonly LoadingScreen _loading;
        private readonly Action _onLoggedIn;
        /// <summary>
        /// Every GameApiClient this flow builds gets this same store, so switching servers keeps
        /// reading and writing the same PlayerPrefs keys.
        /// </summary>
        private readonly PlayerPrefsTokenStore _store = new PlayerPrefsTokenStore();
        /// <summary>
        /// Stays null when the constructor returns early for updateRequired. Refused replaces it
        /// when the server changes.
        /// </summary>
        private GameApiClient _api;
        private string _serverBaseUrl;
        /// <summary>
        /// Each Error call rebinds this field to the new card's label. RunAsync copies it at the
        /// start, so a late result lands in the label it began with.
        /// </summary>
        private Label _error;
        /// <summary>Ignores further taps while a request is in flight.</summary>
        private bool _busy;

        /// <summary>
        /// The backdrop and card are built before the updateRequired return, so ShowUpdateRequired
        /// always has a card to draw into.
        /// </summary>
        public AuthFlow(VisualElement layer, string serverBaseUrl, string environmentName,
            WalkingSkeletonController controller, LoadingScreen loading, Action onLoggedIn, bool updateRequired = false)
        {
            _serverBaseUrl = serverBaseUrl;
            _environmentName = environmentName;
            _controller = controller;
            _loading = loading;
            _onLoggedIn = onLoggedIn;

            _root = new VisualElement { name = "auth-root" };
            _root.AddToClassList("cf-dialog-backdrop");
            _card = new VisualElement { name = "auth-card" };
            _card.AddToClassList("cf-dialog-card");
            _root.Add(_card);
            layer.Add(_root);

            // The update-required surface follows at once and needs no client (the server may
            // still be unknown there).
            if (updateRequired)
                return;
            _api = new GameApiClient(serverBaseUrl, _store);
            // The task is discarded. Errors from loading or migrating the session are caught
            // inside RestoreAsync.
            _ = RestoreAsync();
        }

        /// <summary>Shown after an HTTP 426: this build is too old to play; nothing reconnects.</summary>
        public void ShowUpdateRequired()
        {
            // The loading screen may still be up from startup, so it is hidden before the card is
            // shown.
            _loading.Hide();
            Begin("Update Required");
            Body("This version of the game is too old for the realm. Install the latest update to keep playing.");
            Body($"Installed version: {Application.version}");
        }

        private async Task RestoreAsync()
        {
            try
            {
                await _api.LoadStoredSessionAsync();
                // A refresh token kept by an older build moves into the current store once; the
                // key is dropped so a later sign-out can't bring it back.
                var legacy = PlayerPrefs.GetString(PrefLegacyRefreshToken, "");
                if (legacy.Length > 0)
                {
                    await _api.MigrateLegacySessionAsync(legacy);
                    PlayerPrefs.DeleteKey(PrefLegacyRefreshToken);
                    PlayerPrefs.Save();
                }
            }
            catch (Exception ex)
            {
                // An unreadable store just means signing in again.
                Debug.LogWarning("AuthFlow: stored session not restored: " + ex.Message);
            }
            // Runs whether the restore succeeded or threw. IsAuthenticated then chooses between
            // the welcome-back card and the sign-in card.
            _loading.Hide();
            if (_api.IsAuthenticated)
                ShowSession("");
            else
                ShowSignIn("");
        }

        private void ShowSession(string note)
        {
            Begin("Welcome Back");
            Body($"You are signed in on {_environmentName} ({_serverBaseUrl}).");
            Error(note);
            Actions(
                PanelUi.RowButton("Continue", true, Enter),
                PanelUi.RowButton("Verify Email", false, ShowVerify),
                PanelUi.RowButton("Sign Out", false, () => _ = SignOutAsync()));
        }

        private void ShowSignIn(string note)
        {
            Begin("Sign In");
            var server = ServerField();
            var user = Field("Username or email", "username");
            var password = Field("Password", "password", password: true);
            Error(note);
            Actions(
                PanelUi.RowButton("Sign In", true, () =>
                {
                    // A tap while a request is running is dropped by Refused with no message. The
                    // username is trimmed, but the password is checked only for emptiness.
                    if (Refused(Text(user).Length == 0 || string.IsNullOrEmpty(password.value),
                            "A username or email and a password are required.", server))
                        return;
                    _ = RunAsync("Signing in…", () => _api.PasswordLoginAsync(Text(user), password.value), Enter);
                }),
                PanelUi.RowButton("Create Account", false, ShowRegister),
                PanelUi.RowButton("Forgot Password", false, ShowForgot));
        }

        private void ShowRegister()
        {
            Begin("Create Account");
            var server = ServerField();
            var email = Field("Email", "email");
            var user = Field("Username", "username");
            var password = Field("Password", "password", password: true);
            // Gender is optional; an empty one goes as "".
            string gender = "";
            Body("Gender");
            var chips = new VisualElement { pickingMode = PickingMode.Ignore };
            chips.AddToClassList("cf-inv-chips");
            foreach (var option in Genders)
            {
                var chip = new Button { text = char.ToUpperInvariant(option[0]) + option.Substring(1) };
                chip.AddToClassList("cf-chip");
                chip.AddToClassList("cf-font-body-bold");
                chip.clicked += () =>
                {
                    gender = option;
                    // Only the clicked chip gets the active class. Once a chip is chosen, the card
                    // offers no way back to "".
                    foreach (var other in chips.Children())
                        other.EnableInClassList("cf-chip--active", other == chip);
                };
                chips.Add(chip);
            }
            _card.Add(chips);
            Error("");
            Actions(
                PanelUi.RowButton("Register", true, () =>
                {
                    if (Refused(Text(email).Length == 0 || Text(user).Length == 0 || string.IsNullOrEmpty(password.value),
                            "An email, a username and a password are required.", server))
                        return;
                    _ = RunAsync("Creating your account…", () => _api.RegisterAsync(Text(email), Text(user), password.value, gender), Enter);
                }),
                PanelUi.RowButton("Back", false, () => ShowSignIn("")));
        }

        private void ShowVerify()
        {
            Begin("Verify Email");
            Body("Enter the code from the email we sent you.");
            var code = Field("Verification code", "code");
            Error("");
            Actions(
                PanelUi.RowButton("Verify", true, () =>
                {
                    // Passing null for the server keeps the current client and address, so
                    // verification goes through the already signed-in client.
                    if (Refused(Text(code).Length == 0, "A verification code is required.", null))
                        return;
                    _ = RunAsync("Verifying…", () => _api.VerifyEmailAsync(Text(code)), () => ShowSession("Your email is verified."));
                }),
                PanelUi.RowButton("Back", false, () => ShowSession("")));
        }

        private void ShowForgot()
        {
            Begin("Forgot Password");
            Body("We'll email you a code to reset your password.");
            var server = ServerField();
            var email = Field("Email", "email");
            Error("");
            Actions(
                PanelUi.RowButton("Send Code", true, () =>
                {
                    if (Refused(Text(email).Length == 0, "An email is required.", server))
                        return;
                    // The address is captured once, so the reset card gets the value that was
                    // sent, even if the field is edited afterwards.
                    var to = Text(email);
                    _ = RunAsync("Sending…", () => _api.ForgotPasswordAsync(to), () => ShowReset(to, $"A code is on its way to {to}."));
                }),
                PanelUi.RowButton("Back", false, () => ShowSignIn("")));
        }

        private void ShowReset(string knownEmail, string note)
        {
            Begin("Reset Password");
            var server = ServerField();
            var email = Field("Email", "email", knownEmail);
            var code = Field("Reset code", "code");
            var password = Field("New password", "new-password", password: true);
            Error(note);
            Actions(
                PanelUi.RowButton("Reset Password", true, () =>
                {
                    if (Refused(Text(email).Length == 0 || Text(code).Length == 0 || string.IsNullOrEmpty(password.value),
                            "An email, a code and a new password are required.", server))
                        return;
                    _ = RunAsync("Resetting…", () => _api.ResetPasswordAsync(Text(email), Text(code), password.value),
                        () => ShowSignIn("Your password was reset. Sign in with the new one."));
                }),
                PanelUi.RowButton("Back", false, () => ShowSignIn("")));
        }

        /// <summary>
        /// Local tokens go first, so a failed server logout still leaves this device signed out.
        /// </summary>
        private async Task SignOutAsync()
        {
            var note = "You are signed out.";
            try
            {
                // Only GameApiException is caught. Whether that happens or not, the sign-in card
                // then opens.
                await _api.LogoutAsync();
            }
            catch (GameApiException ex)
            {
                note = "You are signed out on this device. " + (ex.PlayerMessage ?? ex.Message);
            }
            ShowSignIn(note);
        }

        /// <summary>Hides the flow and hands the signed-in client to the controller.</summary>
        private void Enter()
        {
            // The backdrop comes off first, then the loading screen appears, then the controller
            // gets the client, and the callback runs last.
            _root.RemoveFromHierarchy();
            _loading.Show("Entering the world…");
            _controller.EnterWorld(_api);
            _onLoggedIn();
        }

        /// <summary>
        /// Refuses with the sentence when a required field is empty; otherwise takes the typed
        /// server address, building a new client when it changed.
        /// </summary>
        private bool Refused(bool missing, string sentence, TextField server)
        {
            // While busy, this returns true without touching the error label.
            if (_busy)
                return true;
            // Without a server field, the current address is used. For example, filled fields with
            // a blank server give "A server address is required.", and an empty required field
            // shows its own sentence first.
            var typed = server == null ? _serverBaseUrl : Text(server);
            if (missing || typed.Length == 0)
            {
                _error.text = missing ? sentence : "A server address is required.";
                return true;
            }
            if (typed != _serverBaseUrl)
            {
                // The old client is disposed before the new one is built. The address is updated
                // last, so later server fields show the one now in use.
                _api.Dispose();
                _api = new GameApiClient(typed, _store);
                _serverBaseUrl = typed;
            }
            return false;
        }

        private async Task RunAsync(string pending, Func<Task> request, Action onDone)
        {
            if (_busy)
                return;
            _busy = true;
            // Copied so that every later write goes to this card's label, even if another card has
            // since replaced _error.
            var error = _error;
            error.text = pending;
            try
            {
                await request();
                error.text = "";
            }
            catch (GameApiException ex)
            {
                // A 426-style failure swaps the whole card for the update-required screen instead
                // of showing an error line.
                if (ex.IsUpdateRequired)
                    ShowUpdateRequired();
                else
                    error.text = ex.PlayerMessage ?? ex.Message;
                // Returning inside catch still runs finally, so _busy is cleared on every path,
                // and onDone is skipped.
                return;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                error.text = "Something went wrong. Please try again.";
                return;
            }
            finally
            {
                _busy = false;
            }
            // Runs after finally has cleared _busy, so the next card's buttons respond straight
            // away.
            onDone();
        }

        private void Begin(string title)
        {
            // Clearing also drops the previous _error label, so every card that submits calls
            // Error before its buttons can use _error.
            _card.Clear();
            var label = new Label(title) { pickingMode = PickingMode.Ignore };
            label.AddToClassList("cf-dialog-title");
            label.AddToClassList("cf-font-display");
            _card.Add(label);
        }

        private void Body(string text)
        {
            var label = new Label(text) { pickingMode = PickingMode.Ignore };
            // Rich text is off, so a typed server address or a server message shows literally
            // instead of as markup.
            label.enableRichText = false;
            label.AddToClassList("cf-dialog-body");
            label.AddToClassList("cf-font-body");
            _card.Add(label);
        }

        private void Error(string text)
        {
            _error = new Label(text) { pickingMode = PickingMode.Ignore };
            _error.enableRichText = false;
            _error.AddToClassList("cf-dialog-qty-error");
            _error.AddToClassList("cf-font-body");
            _card.Add(_error);
        }

        private TextField ServerField() => Field($"Server ({_environmentName})", "server", _serverBaseUrl);

        private TextField Field(string label, string name, string value = "", bool password = false)
        {
            var field = PanelUi.Input();
            field.label = label;
            field.name = name;
            field.isPasswordField = password;
            // A null value becomes an empty field.
            field.SetValueWithoutNotify(value ?? "");
            field.style.marginRight = 0;
            _card.Add(field);
            return field;
        }

        private void Actions(params Button[] buttons)
        {
            var actions = new VisualElement { pickingMode = PickingMode.Ignore };
            actions.AddToClassList("cf-dialog-actions");
            foreach (var button in buttons)
                actions.Add(button);
            _card.Add(actions);
        }

        /// <summary>
        /// A null value reads as "", and surrounding whitespace is trimmed before any check or
        /// request.
        /// </summary>
        private static string Text(TextField field) => (field.value ?? "").Trim();
    }
}
