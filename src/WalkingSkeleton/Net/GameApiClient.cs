/*
 * Wraps the game's HTTP API. Each public method builds a JSON body with JsonUtility and passes it
 * through SendAsync or SendVoidAsync into SendRawAsync, which runs the refresh and retry loop
 * around AttemptAsync, the single UnityWebRequest send. Tokens live in a SessionState built from
 * the supplied token store. Register and password login adopt the tokens they receive, a 401 on an
 * authorized call triggers one rotation through RefreshSessionAsync, and logout clears storage and
 * then revokes the session on the server. Failures surface as GameApiException, carrying a player
 * message taken from the problem-details body or a fallback chosen by status.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using WalkingSkeleton.Security;

namespace WalkingSkeleton.Net
{
    public sealed class GameApiClient : IDisposable
    {
        /// <summary>
        /// Base address with trailing slashes removed; every request URL is this string followed by
        /// a path that starts with a slash.
        /// </summary>
        private readonly string _baseUrl;
        /// <summary>
        /// Holds the access and refresh tokens. The token properties below read through to it on
        /// each access rather than caching a copy.
        /// </summary>
        private readonly SessionState _session;
        // Cached: Application.version can only be read on the main
        // thread, but this is submitted from SendAsync's continuation,
        // where Awaitable may resume on the thread pool.
        private static string _clientVersion;
        public string BaseUrl => _baseUrl;

        public GameApiClient(string baseUrl, ITokenStore tokenStore)
        {
            // TrimEnd removes every trailing slash, so a base of "host//" and the path "/v1/mail/"
            // join as "host/v1/mail/" with a single slash. A null baseUrl throws here.
            _baseUrl = baseUrl.TrimEnd('/');
            _session = new SessionState(tokenStore);
        }

        public bool IsAuthenticated => _session.IsAuthenticated;
        public string AccessToken => _session.AccessToken;
        public string RefreshToken => _session.RefreshToken;

        /// <summary>
        /// Every session call in this class passes CancellationToken.None, so none of them can be
        /// cancelled from outside.
        /// </summary>
        public Task<string> LoadStoredSessionAsync() =>
            _session.LoadStoredAsync(CancellationToken.None);

        public Task<string> MigrateLegacySessionAsync(string refreshToken) =>
            _session.MigrateLegacyAsync(refreshToken, CancellationToken.None);

        public async Task ClearSessionAsync() =>
            await _session.ClearAsync(CancellationToken.None);

        /// <summary>
        /// Persists tokens returned by register or password login. If storage fails, it revokes the
        /// new server session with the refresh token, clears local storage, and then rethrows the
        /// storage exception. Failures of the revoke or the clear are swallowed so they cannot
        /// replace that exception.
        /// </summary>
        async Task AdoptSessionAsync(string accessToken, string refreshToken)
        {
            try
            {
                await _session.AdoptAsync(new SessionTokens(accessToken, refreshToken), CancellationToken.None);
            }
            catch
            {
                // Revoke the session that could not be persisted locally,
                // then clear storage so no half-written tokens remain.
                try
                {
                    // The revoke is skipped when no refresh token came back, and it is sent
                    // without a bearer header and with the refresh pass disabled.
                    if (!string.IsNullOrEmpty(refreshToken))
                        await SendRawAsync("POST", "/api/identity/logout",
                            JsonUtility.ToJson(new RefreshRequest { refreshToken = refreshToken }),
                            authorized: false, allowRetry: false);
                }
                catch
                {
                }

                try
                {
                    await _session.ClearAsync(CancellationToken.None);
                }
                catch
                {
                }

                // The bare throw rethrows the AdoptAsync exception with its stack trace, not
                // either of the swallowed ones.
                throw;
            }
        }

        /// <summary>
        /// Registration is sent without a bearer token, and the returned tokens are adopted before
        /// the account is returned. A storage failure therefore throws even though the server
        /// already created the account.
        /// </summary>
        public async Task<RegisteredResponse> RegisterAsync(
            string email, string username, string password, string gender)
        {
            // allowRetry only gates the 401 refresh pass, which a call with authorized false never
            // takes; transient statuses are still retried inside SendRawAsync with the same body.
            var account = await SendAsync<RegisteredResponse>("POST", "/api/identity/register",
                JsonUtility.ToJson(new RegisterRequest
                {
                    email = email, username = username, password = password, gender = gender
                }), authorized: false, allowRetry: true);
            await AdoptSessionAsync(account.accessToken, account.refreshToken);
            return account;
        }

        /// <summary>
        /// Bodyless authorized POST; the response text is discarded.
        /// </summary>
        public Task ProvisionAsync() => SendVoidAsync("POST", "/api/identity/provision");

        public async Task<TokenResponse> PasswordLoginAsync(string usernameOrEmail, string password)
        {
            var token = await SendAsync<TokenResponse>("POST", "/api/identity/login/password",
                JsonUtility.ToJson(new PasswordLoginRequest
                {
                    usernameOrEmail = usernameOrEmail, password = password
                }), authorized: false, allowRetry: true);
            // If adoption fails, AdoptSessionAsync has already tried to revoke these tokens before
            // the exception reaches the caller.
            await AdoptSessionAsync(token.accessToken, token.refreshToken);
            return token;
        }

        /// <summary>
        /// The public refresh passes force true and no rejected token, unlike the 401 path in
        /// SendRawAsync, which passes the token that failed and force false.
        /// </summary>
        public async Task<TokenResponse> RefreshSessionAsync() =>
            await RefreshSessionAsync(rejectedAccessToken: null, force: true);

        /// <summary>
        /// Runs the rotation through SessionState and supplies a callback that posts the refresh
        /// token it is handed and converts the reply into SessionTokens. response records what the
        /// server issued so the catch can revoke it.
        /// </summary>
        private async Task<TokenResponse> RefreshSessionAsync(
            string rejectedAccessToken, bool force)
        {
            TokenResponse response = null;
            try
            {
                await _session.RotateAsync(rejectedAccessToken, force,
                    async refreshToken =>
                    {
                        // Sent without authorization, so a 401 from the refresh endpoint is thrown
                        // as a GameApiException instead of starting a nested refresh.
                        response = await SendAsync<TokenResponse>("POST",
                            "/api/identity/refresh",
                            JsonUtility.ToJson(new RefreshRequest { refreshToken = refreshToken }),
                            authorized: false, allowRetry: false);
                        return new SessionTokens(response.accessToken, response.refreshToken);
                    }, CancellationToken.None);
            }
            catch
            {
                // If new tokens were issued but could not be adopted,
                // revoke them so they are not left live.
                try
                {
                    // response is still null when the refresh request itself failed, so nothing is
                    // revoked in that case. It is set only once the server has issued tokens.
                    if (!string.IsNullOrEmpty(response?.refreshToken))
                        await SendRawAsync("POST", "/api/identity/logout",
                            JsonUtility.ToJson(new RefreshRequest { refreshToken = response.refreshToken }),
                            authorized: false, allowRetry: false);
                }
                catch
                {
                }
                throw;
            }

            // If RotateAsync finished without running the callback, response stays null and the
            // tokens the session currently holds are returned instead.
            return response ?? new TokenResponse
            {
                accessToken = AccessToken,
                refreshToken = RefreshToken
            };
        }

        /// <summary>
        /// Clears local storage first, then revokes the server session. A storage failure is
        /// rethrown only after the revoke has been attempted.
        /// </summary>
        public async Task LogoutAsync()
        {
            // Captured before ClearAsync runs, so the revoke uses the refresh token the session
            // held when logout began.
            var token = RefreshToken;
            // Holds a ClearAsync failure so that the revoke below still runs.
            Exception storageFailure = null;
            try
            {
                await _session.ClearAsync(CancellationToken.None);
            }
            catch (Exception ex)
            {
                // The logout POST authenticates with its own body, so it
                // still revokes the server session; the storage failure is
                // rethrown afterwards.
                storageFailure = ex;
            }
            // With no refresh token there is nothing to revoke, so only a storage failure can be
            // reported.
            if (string.IsNullOrEmpty(token))
            {
                if (storageFailure != null) throw storageFailure;
                return;
            }
            try
            {
                await SendRawAsync("POST", "/api/identity/logout",
                    JsonUtility.ToJson(new RefreshRequest { refreshToken = token }),
                    authorized: false, allowRetry: false);
            }
            finally
            {
                // Because this throws from finally, the storage exception is what the caller sees
                // when both the revoke and the clear fail. When only the revoke fails, its own
                // exception propagates.
                if (storageFailure != null) throw storageFailure;
            }
        }

        /// <summary>
        /// SessionState is the only disposable field this class holds.
        /// </summary>
        public void Dispose() => _session.Dispose();

        public Task VerifyEmailAsync(string code) =>
            SendVoidAsync("POST", "/api/identity/verify-email", JsonUtility.ToJson(new VerifyEmailRequest { code = code }));

        public Task ForgotPasswordAsync(string email) =>
            SendVoidAsync("POST", "/api/identity/forgot-password", JsonUtility.ToJson(new ForgotPasswordRequest { email = email }));

        public Task ResetPasswordAsync(string email, string code, string newPassword) =>
            SendVoidAsync("POST", "/api/identity/reset-password", JsonUtility.ToJson(new ResetPasswordRequest
            {
                email = email, code = code, newPassword = newPassword
            }));

        public Task<IdentityMeResponse> GetIdentityMeAsync() =>
            SendAsync<IdentityMeResponse>("GET", "/api/identity/me");

        public Task<AnchorDto> GetAnchorAsync() =>
            SendAsync<AnchorDto>("GET", "/v1/players/me/anchor");

        /// <summary>
        /// requestId is a fresh 32-hex-digit GUID on each call. The body string is built once, so
        /// transient retries inside SendRawAsync resend the same id.
        /// </summary>
        public Task<AnchorDto> SetAnchorAsync(double latitude, double longitude, string source, double horizontalAccuracyMeters) =>
            SendAsync<AnchorDto>("PUT", "/v1/players/me/anchor", JsonUtility.ToJson(new SetAnchorRequest
            {
                latitude = latitude, longitude = longitude,
                requestId = System.Guid.NewGuid().ToString("N"),
                horizontalAccuracyMeters = horizontalAccuracyMeters, source = source
            }));

        public Task EquipAsync(string slot, string itemInstanceId) =>
            SendVoidAsync("POST", "/v1/players/me/loadout",
                JsonUtility.ToJson(new LoadoutRequest { slot = slot, itemInstanceId = itemInstanceId }));

        /// <summary>
        /// Unequip reuses the loadout endpoint with an empty itemInstanceId instead of a separate
        /// route.
        /// </summary>
        public Task UnequipAsync(string slot) =>
            SendVoidAsync("POST", "/v1/players/me/loadout",
                JsonUtility.ToJson(new LoadoutRequest { slot = slot, itemInstanceId = "" }));

        public Task<TicketResponse> RequestGameSessionTicketAsync(string nonce, string clientVersion, string platform) =>
            SendAsync<TicketResponse>("POST", "/v1/game-sessions/tickets", JsonUtility.ToJson(new TicketRequest
            {
                clientVersion = clientVersion, platform = platform, nonce = nonce
            }));

        public Task<PlatformMeResponse> GetPlatformMeAsync() =>
            SendAsync<PlatformMeResponse>("GET", "/v1/players/me");

        /// <summary>
        /// username is appended to the path as given, without percent-encoding.
        /// </summary>
        public Task<PublicProfileDto> GetPublicProfileAsync(string username) =>
            SendAsync<PublicProfileDto>("GET", "/v1/profiles/" + username);

        public Task<MyProfileDto> GetMyProfileAsync() =>
            SendAsync<MyProfileDto>("GET", "/v1/players/me/profile");

        public Task UpdateBioAsync(string bio) =>
            SendVoidAsync("PUT", "/v1/players/me/profile/bio", JsonUtility.ToJson(new BioRequest { bio = bio }));

        public Task AddTrophyAsync(string itemInstanceId) =>
            SendVoidAsync("POST", "/v1/players/me/trophies", JsonUtility.ToJson(new TrophyAddRequest { itemInstanceId = itemInstanceId }));

        public Task RemoveTrophyAsync(string itemInstanceId) =>
            SendVoidAsync("DELETE", "/v1/players/me/trophies/" + itemInstanceId);

        public Task<FriendStateResponse> SendFriendRequestAsync(string username) =>
            SendAsync<FriendStateResponse>("POST", "/v1/players/me/friends/requests",
                JsonUtility.ToJson(new FriendRequestRequest { username = username }));

        public Task<FriendStateResponse> RespondFriendRequestAsync(string username, bool accept) =>
            SendAsync<FriendStateResponse>("POST", "/v1/players/me/friends/respond",
                JsonUtility.ToJson(new FriendRespondRequest { username = username, accept = accept }));

        public Task RemoveFriendAsync(string username) =>
            SendVoidAsync("DELETE", "/v1/players/me/friends/" + username);

        public Task<PlatformItemsResponse> GetPlatformItemsAsync() =>
            SendAsync<PlatformItemsResponse>("GET", "/v1/players/me/items");

        /// <summary>
        /// Content endpoints are sent without an Authorization header, even when a session exists.
        /// </summary>
        public Task<ContentManifestDto> GetContentManifestAsync() =>
            SendAsync<ContentManifestDto>("GET", "/v1/content/manifest", authorized: false);

        /// <summary>
        /// JsonUtility cannot parse a top-level JSON array, so the array body is wrapped as the
        /// items field of an object: "[{…}]" becomes "{"items":[{…}]}".
        /// </summary>
        public async Task<ChatMessageDto[]> GetChatMessagesAsync(string channel, int limit = 50)
        {
            var body = await SendRawAsync("GET", $"/v1/chat/channels/{channel}/messages?limit={limit}");
            return JsonUtility.FromJson<ChatMessagesWrapper>("{\"items\":" + body + "}").items;
        }

        public Task<ChatMessageDto> SendChatMessageAsync(string channel, string body, string clientMessageId) =>
            SendAsync<ChatMessageDto>("POST", "/v1/chat/messages", JsonUtility.ToJson(new SendChatRequest
            {
                channel = channel, body = body, clientMessageId = clientMessageId
            }));

        public Task<TravelLocationsResponse> GetTravelLocationsAsync() =>
            SendAsync<TravelLocationsResponse>("GET", "/v1/players/me/travel/locations");

        public Task<RecipesResponse> GetRecipesAsync() =>
            SendAsync<RecipesResponse>("GET", "/v1/players/me/recipes");

        /// <summary>
        /// craftId uses the default hyphenated GUID format, unlike the 32-digit form used for
        /// anchor requestIds. It is built once per call, so retries resend the same id.
        /// </summary>
        public Task<CraftResponse> CraftAsync(string recipeCode) =>
            SendAsync<CraftResponse>("POST", "/v1/players/me/craft", JsonUtility.ToJson(new CraftRequest
            {
                craftId = System.Guid.NewGuid().ToString(), recipeCode = recipeCode
            }));

        public Task<MailInboxResponse> GetMailInboxAsync(int limit = 50) =>
            SendAsync<MailInboxResponse>("GET", $"/v1/mail/?limit={limit}");

        public Task<MailMessageDto> SendMailAsync(string toUsername, string body, string clientMessageId) =>
            SendAsync<MailMessageDto>("POST", "/v1/mail/messages", JsonUtility.ToJson(new SendMailRequest
            {
                toUsername = toUsername, body = body, clientMessageId = clientMessageId
            }));

        /// <summary>
        /// JsonUtility writes the ids array as a JSON array under "ids".
        /// </summary>
        public Task MarkMailReadAsync(long[] ids) =>
            SendVoidAsync("POST", "/v1/mail/read", JsonUtility.ToJson(new MarkMailReadRequest { ids = ids }));

        public Task DeleteMailAsync(long id) =>
            SendVoidAsync("DELETE", $"/v1/mail/{id}");

        public Task<PassageStateResponse> RequestPassageAsync(string username) =>
            SendAsync<PassageStateResponse>("POST", "/v1/players/me/passage/requests",
                JsonUtility.ToJson(new PassageRequestRequest { username = username }));

        public Task<PassageStateResponse> RespondPassageAsync(string username, bool grant) =>
            SendAsync<PassageStateResponse>("POST", "/v1/players/me/passage/respond",
                JsonUtility.ToJson(new PassageRespondRequest { username = username, grant = grant }));

        /// <summary>
        /// Uses the same array wrapping as the chat messages, sent without authorization.
        /// </summary>
        public async Task<ContentItemDefinitionDto[]> GetContentItemsAsync()
        {
            var body = await SendRawAsync("GET", "/v1/content/items", authorized: false);
            return JsonUtility.FromJson<ContentItemsWrapper>("{\"items\":" + body + "}").items;
        }

        public async Task<ContentCharacterDto[]> GetContentCharactersAsync()
        {
            var body = await SendRawAsync("GET", "/v1/content/characters", authorized: false);
            return JsonUtility.FromJson<ContentCharactersWrapper>("{\"items\":" + body + "}").items;
        }

        public async Task<ContentResourceNodeDto[]> GetContentResourceNodesAsync()
        {
            var body = await SendRawAsync("GET", "/v1/content/resource-nodes", authorized: false);
            return JsonUtility.FromJson<ContentResourceNodesWrapper>("{\"items\":" + body + "}").items;
        }

        public async Task<ContentBuildingDto[]> GetContentBuildingsAsync()
        {
            var body = await SendRawAsync("GET", "/v1/content/buildings", authorized: false);
            return JsonUtility.FromJson<ContentBuildingsWrapper>("{\"items\":" + body + "}").items;
        }

        /// <summary>
        /// shopRef is percent-encoded, so "iron &amp; oak" is sent as "iron%20%26%20oak". A null
        /// shopRef makes Uri.EscapeDataString throw before any request is made.
        /// </summary>
        public async Task<ShopListingDto[]> GetShopListingsAsync(string shopRef)
        {
            var body = await SendRawAsync("GET", "/v1/marketplace/listings?shopRef=" + Uri.EscapeDataString(shopRef));
            return JsonUtility.FromJson<ShopListingsWrapper>("{\"items\":" + body + "}").items;
        }

        public Task<PlatformForgeResponse> PlatformForgeAsync(string itemInstanceId) =>
            SendAsync<PlatformForgeResponse>("POST", "/v1/players/me/forge", JsonUtility.ToJson(new PlatformForgeRequest
            {
                requestId = System.Guid.NewGuid().ToString(),
                itemInstanceId = itemInstanceId
            }));

        public Task<MyPermissionsResponse> GetMyPermissionsAsync() =>
            SendAsync<MyPermissionsResponse>("GET", "/api/moderation/me/permissions");

        public async Task<StaffPlayerDto[]> SearchStaffPlayersAsync(string name)
        {
            // The search name is percent-encoded like shopRef, and the array reply is wrapped for
            // JsonUtility the same way.
            var body = await SendRawAsync("GET", "/api/moderation/players/search?name=" + Uri.EscapeDataString(name));
            return JsonUtility.FromJson<StaffSearchResponse>("{\"items\":" + body + "}").items;
        }

        public Task<InspectResponse> InspectPlayerAsync(string playerId) =>
            SendAsync<InspectResponse>("GET", $"/api/moderation/players/{playerId}");

        public Task RenamePlayerAsync(string playerId, string displayName) =>
            SendVoidAsync("POST", $"/api/moderation/players/{playerId}/rename",
                JsonUtility.ToJson(new RenameRequest { displayName = displayName }));

        public Task GrantWoodAsync(string playerId, long quantity) =>
            SendVoidAsync("POST", $"/api/moderation/players/{playerId}/grant-wood",
                JsonUtility.ToJson(new GrantWoodRequest { quantity = quantity }));

        public Task BanAsync(string accountId, string reason, int hours) =>
            SendVoidAsync("POST", $"/api/moderation/accounts/{accountId}/ban",
                JsonUtility.ToJson(new BanRequest { reason = reason, hours = hours }));

        public Task UnbanAsync(string accountId) =>
            SendVoidAsync("DELETE", $"/api/moderation/accounts/{accountId}/ban");

        public Task SetRoleAsync(string accountId, string role) =>
            SendVoidAsync("POST", $"/api/moderation/accounts/{accountId}/role",
                JsonUtility.ToJson(new SetRoleRequest { role = role }));

        public Task GoToPlayerAsync(string playerId) =>
            SendVoidAsync("POST", $"/api/moderation/players/{playerId}/goto");

        public Task DeleteFlagAsync(string flagId) =>
            SendVoidAsync("DELETE", $"/api/moderation/flags/{flagId}");

        /// <summary>
        /// Deserializes the whole response body into T with JsonUtility. The default flags give an
        /// authorized call with the 401 refresh pass allowed.
        /// </summary>
        private async Task<T> SendAsync<T>(string method, string path, string jsonBody = null,
            bool authorized = true, bool allowRetry = true)
        {
            var responseBody = await SendRawAsync(method, path, jsonBody, authorized, allowRetry);
            return JsonUtility.FromJson<T>(responseBody);
        }

        /// <summary>
        /// Always authorized with the refresh pass allowed; the response text is dropped.
        /// </summary>
        private Task SendVoidAsync(string method, string path, string jsonBody = null) =>
            SendRawAsync(method, path, jsonBody);

        /// <summary>
        /// Returns the raw body of the first 2xx response, with at most one token refresh and the
        /// transient backoff applied along the way.
        /// </summary>
        private async Task<string> SendRawAsync(string method, string path, string jsonBody = null,
            bool authorized = true, bool allowRetry = true)
        {
            // authorized=true is the normal path; authorized=false drops the
            // Authorization header.
            var refreshed = false;
            // Retry loop: each pass snapshots the token, sends once, then either refreshes once
            // after a 401, waits and retries a transient status, throws on any other non-2xx, or
            // returns the body. With attempt starting at 1 and the attempt < MaxAttempts check, a transient
            // status is retried at most twice, so there are three sends, plus one extra pass after
            // a refresh.
            for (var attempt = 1;; attempt++)
            {
                // Snapshot upfront so we can sequence-guard the refresh below
                // against a concurrent caller's rotation.
                var attemptedAccessToken = authorized ? AccessToken : null;
                // First pass runs with the session's access token; a 401 (expired)
                // triggers a rotate and one more pass.
                var (statusCode, body, error, retryAfterRaw) = await AttemptAsync(
                    method, path, jsonBody, authorized, attemptedAccessToken);
                // The refresh pass needs an authorized call, allowRetry, no earlier refresh in
                // this call and a stored refresh token. A 401 that fails any of these goes on to
                // the checks below.
                if (statusCode == 401 && authorized && allowRetry && !refreshed && !string.IsNullOrEmpty(RefreshToken))
                {
                    // Set before refreshing, so a second 401 after the rotation is thrown rather
                    // than refreshed again. Because attempt is decremented here and the loop
                    // increments it back, the retry counter is left unchanged.
                    refreshed = true;
                    // The refreshed pass does not count as an attempt.
                    attempt--;
                    // If the refresh throws, the exception leaves SendRawAsync without another
                    // send.
                    await RefreshSessionAsync(attemptedAccessToken, force: false);
                    continue;
                }
                // Transient server states (deploy restart, 502, overload
                // shed): retry a couple of times with backoff before
                // surfacing failure, so a reboot mid-request does not turn
                // the next action into an error.
                if (TransientHttp.IsTransient(statusCode))
                {
                    // The current UTC time is passed in for parsing, and the result is also placed
                    // on the exception thrown below.
                    var retryAfter = TransientHttp.ParseRetryAfterSeconds(retryAfterRaw, DateTimeOffset.UtcNow);
                    // Give up after the third attempt or when no retry
                    // delay applies.
                    var delay = attempt < TransientHttp.MaxAttempts ? TransientHttp.RetryDelaySeconds(attempt, retryAfter) : null;
                    // The backoff is awaited inline, so the caller's task stays pending across the
                    // wait and the same method, path and body are sent again.
                    if (delay is { } seconds)
                    {
                        await Awaitable.WaitForSecondsAsync((float)seconds);
                        continue;
                    }
                    // Reached once retrying stops; the parsed Retry-After travels on the exception
                    // for the caller to read.
                    throw new GameApiException($"{method} {path}: HTTP {statusCode} (transient) {body}", statusCode)
                    {
                        PlayerMessage = TransientHttp.FriendlyMessage(statusCode, retryAfter),
                        RetryAfterSeconds = retryAfter
                    };
                }
                // Any status left outside 200–299 is thrown with the transport error text and the
                // response body in the diagnostic message.
                if (statusCode < 200 || statusCode >= 300)
                    throw new GameApiException($"{method} {path}: HTTP {statusCode} {error} {body}", statusCode)
                    {
                        // Server refusals arrive as application/problem+json bodies.
                        // Surface them above raw HTTP diagnostics.
                        PlayerMessage = WalkingSkeleton.NetProblem.ProblemDetailsText.Extract(body)
                            ?? FallbackPlayerMessage(statusCode)
                    };
                return body;
            }
        }

        // statusCode 0 is UnityWebRequest's "no response received" (DNS,
        // refused, timed out) - the one failure where "can't reach"
        // is the honest framing.
        private static string FallbackPlayerMessage(int status) => status switch
        {
            0 => "Can't reach the server. Check your connection and try again.",
            401 => "Your session has expired. Please sign in again.",
            403 => "You don't have permission to do that.",
            404 => "That couldn't be found.",
            _ => "Something went wrong. Please try again.",
        };

        /// <summary>
        /// Performs one send. It builds a new request on every call, because a UnityWebRequest can
        /// only be sent once, and returns the status, body, transport error and Retry-After header.
        /// </summary>
        private async Task<(int statusCode, string body, string error, string retryAfter)> AttemptAsync(
            string method, string path, string jsonBody, bool authorized, string accessToken)
        {
            // using var disposes the request when the method exits, after the results below have
            // been read.
            using var request = new UnityWebRequest(_baseUrl + path, method);
            request.downloadHandler = new DownloadHandlerBuffer();
            if (jsonBody != null)
            {
                // The body is sent as UTF-8 bytes. Bodyless requests get no upload handler and no
                // Content-Type.
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(jsonBody));
                request.SetRequestHeader("Content-Type", "application/json");
            }
            // An authorized call with an empty token is sent with no Authorization header rather
            // than a bare "Bearer ".
            if (authorized && !string.IsNullOrEmpty(accessToken))
                request.SetRequestHeader("Authorization", "Bearer " + accessToken);
            // Version skew, made loud instead of silent: the server
            // compares this header to its MinimumClientVersion floor
            // and refuses with 426 Upgrade Required.
            request.SetRequestHeader("X-Client-Version", _clientVersion ?? (_clientVersion = Application.version));
            // Clock synchronization piggybacks on every response: the server
            // returns its current time in the RFC1123 Date header.
            await request.SendWebRequest();
            // Runs after every completed send, whatever the status, so error responses still feed
            // the clock.
            ServerClock.SyncFromHttpDate(request.GetResponseHeader("Date"));
            // responseCode is a long and is cast to int for the status checks in SendRawAsync.
            return (
                (int)request.responseCode,
                request.downloadHandler.text,
                request.error,
                request.GetResponseHeader("Retry-After"));
        }
    }
}
