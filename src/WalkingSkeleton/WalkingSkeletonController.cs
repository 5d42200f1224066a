/*
 * Runs one player's live world session. Connecting resolves the account, picks a spawn anchor,
 * gets a session ticket and opens a realtime client whose callbacks enqueue frames tagged with
 * that attempt's generation. Drain methods dequeue those frames and drop any whose generation is
 * no longer online, so a superseded session cannot write into chat, mail or presence state. Chat
 * and mail also have request/response paths that update the same state objects as the live frames.
 * After connect, a reveal gate keeps the loading screen up until the camera, viewport and object
 * sync settle or a deadline passes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Serialization;
using WalkingSkeleton.Config;
using WalkingSkeleton.Location;
using WalkingSkeleton.Map;
using WalkingSkeleton.Security;
using WalkingSkeleton.Net;
using WalkingSkeleton.Chat;
using WalkingSkeleton.Lifecycle;
using WalkingSkeleton.Inventory;
using WalkingSkeleton.Travel;
using WalkingSkeleton.Mail;
using WalkingSkeleton.NetProblem;
using WalkingSkeleton.UiToolkit;
using Rallavik.Contracts.Protobuf.World.V1;
using Rallavik.Contracts.Protobuf.Common.V1;
using Spikes.TileRendering;

namespace WalkingSkeleton
{
    /// <summary>
    /// Connects the shipped client prototype to the gateway and spawns markers at server positions.
    /// </summary>
    public sealed partial class WalkingSkeletonController : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key for the active chat channel, read once by EnsureChatChannelLoaded and
        /// written by SetActiveChatChannel so the choice outlives the session.
        /// </summary>
        const string PrefChatChannel = "cf_chat_channel";
        /// <summary>
        /// Latches after the first read so PlayerPrefs is consulted only once; later channel
        /// changes live in _chatState.
        /// </summary>
        bool _chatChannelLoaded;
        /// <summary>
        /// An offline presence frame waits this long for a matching online frame before
        /// FriendPresenceChanged reports the friend offline.
        /// </summary>
        const float PresenceOfflineDebounceSeconds = 20f;
        /// <summary>
        /// The live session. It is disposed and nulled at the start of each connect attempt and
        /// assigned only after a candidate connected and its generation was marked online.
        /// </summary>
        PlatformWorldClient? _platform;
        CancellationToken _reconnectToken;
        /// <summary>
        /// True while RelocateToDeviceLocationAsync runs; OnAppResumed skips its ping in that
        /// window.
        /// </summary>
        bool _relocationInFlight;
        /// <summary>
        /// Asks for an immediate reconnect once a relocation ends. The relocation clears it before
        /// reconnecting itself and acts on it in its finally only if the world is still not ready
        /// and the lifecycle can connect.
        /// </summary>
        bool _resumeReconnectPending;
        const float StaleStreamSeconds = 10f;
        /// <summary>
        /// Unscaled time of the most recent stream activity; reset at connect and on resume so time
        /// spent away does not count as silence.
        /// </summary>
        float _lastSnapshotAt;
        bool _uiHooked;
        /// <summary>
        /// After a resume, a dropped session gets this long to recover before
        /// TickSilentReconnectEscalation shows the loading screen.
        /// </summary>
        const float ResumeSilentGraceSeconds = 8f;
        /// <summary>
        /// Zero means no silent window is open; otherwise the unscaled time at which it ends.
        /// </summary>
        float _silentReconnectUntil;
        /// <summary>
        /// Fallback for the reveal gate: the loading screen hides this long after connect if the
        /// world never reports ready.
        /// </summary>
        const float RevealDeadlineSeconds = 20f;
        /// <summary>
        /// If no object sync arrives at all, objects count as quiet this long after connect.
        /// </summary>
        const float ObjectSyncGraceSeconds = 2f;
        /// <summary>
        /// Once object syncs have arrived, objects count as quiet after this long with no new one.
        /// </summary>
        const float ObjectSyncSettleSeconds = 1f;
        /// <summary>
        /// Extra hold after readiness before hiding the loading screen. For example, ready at t=10
        /// means it hides at t=14.5.
        /// </summary>
        const float PostReadyHoldSeconds = 4.5f;
        bool _revealPending;
        float _revealDeadline;
        float _objectSyncGraceAt;
        float _lastObjectSyncAt;
        /// <summary>
        /// Zero until the first tick on which every readiness condition held. It then stays latched
        /// even if a condition later stops holding.
        /// </summary>
        float _worldReadyAt;
        bool _firstSnapshotSeen;
        bool _firstObjectSyncSeen;

        const float TrackedInteractionTimeoutSeconds = 10f;
        bool _platformInCombat;
        /// <summary>
        /// Unscaled time for the next platform item refresh; set 15 seconds after connect.
        /// </summary>
        float _platformItemsRefreshAt;
        const float PlatformEntityGraceSeconds = 3f;
        ContentCatalog? _contentCatalog;
        /// <summary>
        /// When the content catalog is next due, set ContentPollSeconds after the initial catalog
        /// load completes.
        /// </summary>
        float _contentPollAt;
        const float ContentPollSeconds = 20f;
        const long StockPriceCrowns = 100;
        double _travelFreeRadiusMeters;
        long _travelMinCost;
        long _travelMaxCost;
        double _travelMaxCostDistanceMeters;

        // We just healed and answered from the response; the matching ResourceChangedFrame should not present a second float.
        float _suppressSelfHealFloatUntil;

        /// <summary>
        /// FormerlySerializedAs keeps scene values that were saved under the old field name "map".
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("map")]
        TileRenderingSpike? mapComponent;
        const float WalkGlideMinSeconds = 0.4f;
        const float WalkGlideMaxSeconds = 2.5f;
        const float DoubleTapWindowSeconds = 0.4f;
        GameApiClient _api = null!;
        ILocationProvider _location = null!;
        UiRoot? _ui;
        Transform? _selfMarker;
        Transform? _walkRing;
        float _lastTapAt;
        double _lastTapLat;
        double _lastTapLon;
        float _lastWalkAt;
        double _placeRangeMeters;
        Coroutine? _pendingMenu;                   // the tap's context-menu timer, so a second tap can cancel it
        /// <summary>
        /// Raised when the loading screen hides, so markers snap into place once instead of gliding
        /// from stale positions.
        /// </summary>
        bool _snapMarkersOnce;
        long _woodTotal, _crowns, _xpTotal, _xpIntoMilestone, _xpForNextMilestone;
        long _carriedGrams, _capacityGrams;
        bool _engageInFlight;
        string? _engagedEnemyId;
        SpriteRenderer? _selfMarkerRenderer;
        SpriteRenderer? _walkRingRenderer;

        string? _equippedInstanceId;
        string? _equippedDefinitionId;
        CombatVisuals? _combatVisuals;

        int _nextEnhanceCost;
        int _nextEnhanceChance;
        bool _enhanceInFlight;

        // Ground ownership overlay. Dirtied whenever a defence comes or goes so it repaints on the next frame.
        TerritoryOverlay? _territory;
        bool _territoryDirty;

        /// <summary>
        /// Position the player is shown at; it starts at the spawn point alongside the _roam pair
        /// below.
        /// </summary>
        double _selfLat;
        double _selfLon;
        double _roamLat;
        double _roamLon;
        bool _ready;
        bool _moveInFlight;
        bool _flagInFlight;
        NodeArtCache? _nodeArt;
        TimerBarVisual? _selfTimerBar;
        NodeArtCache? _itemArt;
        const double PickupRangeMeters = 25;
        const double DeployPlacementRangeMeters = 5;

        const double FlagBuildApproachMeters = 8;
        /// <summary>
        /// Set while a deployable item is being placed; CancelDeployPlacement runs on every connect
        /// and when the HUD menu opens.
        /// </summary>
        string? _deployPlacementItemId;
        string? _deployPlacementLabel;

        static Sprite? _solidRect;

        const float CombatNumberLifetime = 1.0f;
        const float CombatNumberRise = 0.4f;
        const float CombatNumberHeadOffset = 0.5f;
        const int MaxFloatingNumbers = 24;
        const float HealthBarLowFraction = 0.34f;

        double _walkRingBuiltForRadius;
        const int RingTextureSize = 2048;
        const float RingBandScreenPx = 6f;
        const double RingDashPeriodMeters = 40;
        const float RingFeatherTexPx = 1.25f;

        public ChatState ChatState
        {
            get
            {
                // Restores the saved channel lazily, so callers that read ChatState before any
                // chat action still see the persisted channel.
                EnsureChatChannelLoaded();
                return _chatState;
            }
        }

        /// <summary>True when messages from that account are the local player's own.</summary>
        public bool IsSelfAccount(string? accountId)
            => !string.IsNullOrEmpty(accountId) && string.Equals(accountId, _selfAccountId, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Switches the active chat channel. Idempotent no-op when unchanged. Loads history from the
        /// server the FIRST time a channel is viewed; afterwards frames stream in live over the
        /// gateway's chat fan-out. The active channel is remembered across sessions.
        /// </summary>
        public void SetActiveChatChannel(string channel)
        {
            // Load first so the comparison is against the persisted channel, not the default.
            EnsureChatChannelLoaded();
            if (_chatState.ActiveChannel == channel)
            {
                return;
            }

            _chatState.ActiveChannel = channel;
            // Persisted before any history fetch, so the choice survives even if that fetch fails.
            PlayerPrefs.SetString(PrefChatChannel, _chatState.ActiveChannel);
            PlayerPrefs.Save();

            // History is fetched only for a channel with no messages yet. The fetch is not awaited
            // and carries the current generation, so a result that lands after a reconnect is
            // discarded.
            if (_chatState.Messages(_chatState.ActiveChannel).Count == 0)
            {
                _ = RefreshChatHistoryAsync(_worldLifecycle.CurrentGeneration, _chatState.ActiveChannel);
            }
        }

        /// <summary>
        /// Sends a line to the active channel. Returns null on success, else a player-safe sentence
        /// to show in a toast — the exact message lives on <see cref="GameApiException.PlayerMessage"/>.
        /// </summary>
        public async Task<string?> SendChatAsync(string body)
        {
            EnsureChatChannelLoaded();
            // The channel is read before the await, so switching channels while a send is in
            // flight does not redirect this line.
            string channel = _chatState.ActiveChannel;
            // Each call generates a fresh random id, so sending the same text twice makes two
            // distinct requests.
            try
            {
                // The stored message comes back on the response; its gateway fan-out dedups against it.
                ChatMessageDto stored = await _api.SendChatMessageAsync(
                    channel,
                    body,
                    Guid.NewGuid().ToString("N")
                );
                _chatState.Upsert(ToEntry(stored));
                return null;
            }
            catch (GameApiException apiEx)
            {
                // The player-facing message is preferred; the raw exception message is used only
                // when none was provided.
                return Short(apiEx.PlayerMessage ?? apiEx.Message);
            }
            catch (Exception)
            {
                // Any other failure, such as a transport error, collapses to a fixed sentence so
                // raw exception text never reaches the toast.
                return "Chat is unavailable — try again.";
            }
        }

        void EnsureChatChannelLoaded()
        {
            if (_chatChannelLoaded)
            {
                return;
            }
            // The flag is set before the read. GetString returns ChatState.DefaultChannel when
            // nothing was ever saved.
            _chatChannelLoaded = true;
            _chatState.ActiveChannel = PlayerPrefs.GetString(PrefChatChannel, ChatState.DefaultChannel);
        }

        /// <summary>
        /// Empties the queued chat frames. A frame whose generation is no longer online is skipped
        /// rather than upserted, so late frames from a closed session never reach ChatState.
        /// </summary>
        void DrainChatMessages()
        {
            while (_pendingChats.TryDequeue(out (int Generation, ChatMessageFrame Frame) pair))
            {
                if (!_worldLifecycle.IsOnline(pair.Generation))
                {
                    continue;
                }

                ChatMessageFrame frame = pair.Frame;
                _chatState.Upsert(new ChatEntry(
                    seq: frame.Seq,
                    channel: frame.Channel,
                    accountId: frame.AccountId,
                    username: frame.Username,
                    body: frame.Body,
                    sentAtUnixMs: frame.SentAtUnixMs
                ));
            }
        }

        /// <summary>
        /// Fetches the latest 50 messages of one channel and upserts each. The generation check
        /// after the await drops the batch if its session went offline meanwhile. Failures are only
        /// logged.
        /// </summary>
        async Task RefreshChatHistoryAsync(int generation, string channel)
        {
            try
            {
                ChatMessageDto[] history = await _api.GetChatMessagesAsync(channel: channel, limit: 50);
                if (!_worldLifecycle.IsOnline(generation))
                {
                    return;
                }
                foreach (ChatMessageDto dto in history)
                {
                    _chatState.Upsert(ToEntry(dto));
                }
            }
            catch (Exception ex)
            {
                Debug.LogWarning($"[chat] history load failed: {Short(ex.Message)}");
            }
        }

        /// <summary>
        /// Maps a REST message onto the same entry shape the live frames produce, so Upsert can
        /// merge both sources.
        /// </summary>
        static ChatEntry ToEntry(ChatMessageDto dto)
            => new ChatEntry(dto.seq, dto.channel, dto.accountId, dto.username, dto.body, dto.sentAtUnixMs);

        // ---- Mail ----

        public MailState MailState => _mailState;

        /// <summary>Raised once per mail that PUSHED in live — never for inbox-refetched history, so a
        /// reconnect replaying every unread stays quiet (see <see cref="MailState.Upsert"/>).</summary>
        public event Action<MailEntry>? MailArrived;

        /// <summary>
        /// A friend's presence settled: (username, online). Fires only after the offline debounce
        /// survived — a reconnect's brief offline/online dip never reaches this event.
        /// </summary>
        public event Action<string, bool>? FriendPresenceChanged;

        /// <summary>
        /// Fast-travels to the given flag through a tracked travel interaction.
        /// </summary>
        public Task TravelToOwnFlagAsync(string flagId) =>
            SendInteractionAsync("teleport", (id) => _platform.TravelAsync(id, flagId));

        /// <summary>
        /// Sends one item of mail. Returns null on success, else a player-safe sentence.
        /// </summary>
        public async Task<string?> SendMailAsync(string toUsername, string body)
        {
            // Unlike SendChatAsync, the sent mail is not added to MailState here.
            try
            {
                await _api.SendMailAsync(toUsername, body, Guid.NewGuid().ToString("N"));
                return null;
            }
            catch (GameApiException apiEx)
            {
                return Short(apiEx.PlayerMessage ?? apiEx.Message);
            }
            catch (Exception)
            {
                return "Mail is unavailable — try again.";
            }
        }

        /// <summary>
        /// A null or empty id list returns without a request. Local entries are marked read only
        /// after the server call succeeds, and a failure is logged rather than thrown, so the
        /// caller sees no error.
        /// </summary>
        public async Task MarkMailReadAsync(long[] ids)
        {
            if (ids == null || ids.Length == 0)
            {
                return;
            }
            try
            {
                await _api.MarkMailReadAsync(ids);
                _mailState.MarkRead(ids);
            }
            catch (Exception ex)
            {
                Debug.LogWarning($"[mail] mark-read failed: {Short(ex.Message)}");
            }
        }

        /// <summary>
        /// Returns true only when the server delete succeeded, and only then removes the entry
        /// locally. Any failure leaves MailState untouched and returns false.
        /// </summary>
        public async Task<bool> DeleteMailAsync(long id)
        {
            try
            {
                await _api.DeleteMailAsync(id);
                _mailState.Remove(id);
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogWarning($"[mail] delete failed: {Short(ex.Message)}");
                return false;
            }
        }

        /// <summary>
        /// Turns live mail frames from the online generation into unread entries. MailArrived is
        /// raised only for entries that Upsert reports as new.
        /// </summary>
        void DrainMailMessages()
        {
            while (_pendingMail.TryDequeue(out (int Generation, MailMessageFrame Frame) pair))
            {
                if (!_worldLifecycle.IsOnline(pair.Generation))
                {
                    continue;
                }

                MailMessageFrame frame = pair.Frame;
                var entry = new MailEntry(
                    id: frame.Seq,
                    messageId: frame.MessageId,
                    kind: frame.Kind,
                    senderUsername: frame.SenderUsername,
                    body: frame.Body,
                    flagId: frame.FlagId,
                    read: false,
                    sentAtUnixMs: frame.SentAtUnixMs);

                // Upsert's result gates the event, so a frame for mail already held raises
                // nothing.
                if (_mailState.Upsert(entry))
                {
                    MailArrived?.Invoke(entry);
                }
            }
        }

        /// <summary>
        /// Applies queued presence frames, debouncing offline. For example, offline at t=100
        /// schedules a report for t=120. An online frame at t=105 removes that pending entry, and
        /// because Remove succeeded no event fires, so the dip is never seen. Without an
        /// intervening online frame, the first drain at or after t=120 reports offline.
        /// </summary>
        void DrainPresenceChanges()
        {
            while (_pendingPresence.TryDequeue(out (int Generation, PresenceFrame Frame) pair))
            {
                if (!_worldLifecycle.IsOnline(pair.Generation))
                {
                    continue;
                }

                PresenceFrame frame = pair.Frame;
                if (string.IsNullOrEmpty(frame.Username))
                {
                    continue;
                }

                // Debounce the OFFLINE side so a reconnect's brief offline/online dip does not flap the badge.
                if (frame.Online)
                {
                    // An online frame with no pending offline entry is a real change and is
                    // reported at once.
                    if (!_pendingOffline.Remove(frame.Username))
                    {
                        FriendPresenceChanged?.Invoke(frame.Username, true);
                    }
                }
                else
                {
                    // A repeated offline frame overwrites the deadline, restarting the 20-second
                    // wait.
                    _pendingOffline[frame.Username] = Time.unscaledTime + PresenceOfflineDebounceSeconds;
                }
            }

            if (_pendingOffline.Count == 0)
            {
                return;
            }

            // Expired names are gathered first and removed after the loop, so the collection is
            // not modified while it is being enumerated. The list is allocated only when something
            // has expired.
            List<string>? settled = null;
            foreach (KeyValuePair<string, float> entry in _pendingOffline)
            {
                if (Time.unscaledTime >= entry.Value)
                {
                    (settled ??= new List<string>()).Add(entry.Key);
                }
            }
            if (settled == null)
            {
                return;
            }
            foreach (string username in settled)
            {
                _pendingOffline.Remove(username);
                FriendPresenceChanged?.Invoke(username, false);
            }
        }

        /// <summary>
        /// Loads up to 50 inbox messages and replaces MailState wholesale. A null messages array
        /// counts as empty. Reset is used instead of Upsert, so refetched history never raises
        /// MailArrived. Results for a generation that is no longer online are dropped.
        /// </summary>
        async Task RefreshMailAsync(int generation)
        {
            try
            {
                MailInboxResponse inbox = await _api.GetMailInboxAsync(limit: 50);
                if (!_worldLifecycle.IsOnline(generation))
                {
                    return;
                }
                var entries = new List<MailEntry>();
                foreach (MailMessageDto dto in inbox.messages ?? Array.Empty<MailMessageDto>())
                {
                    entries.Add(new MailEntry(
                        id: dto.id,
                        messageId: dto.messageId,
                        kind: dto.kind,
                        senderUsername: dto.senderUsername,
                        body: dto.body,
                        flagId: dto.flagId,
                        read: dto.read,
                        sentAtUnixMs: dto.sentAtUnixMs));
                }
                _mailState.Reset(entries);
            }
            catch (Exception ex)
            {
                Debug.LogWarning($"[mail] inbox load failed: {Short(ex.Message)}");
            }
        }

        /// <summary>
        /// The zero sentinel disables the window. Otherwise it is active until the stored unscaled
        /// time.
        /// </summary>
        bool SilentReconnectActive
            => _silentReconnectUntil > 0f && Time.unscaledTime < _silentReconnectUntil;

        /// <summary>
        /// The catalog is null from the start of each connect until RefreshEntryPresentationAsync
        /// installs it, so names fall back to PrettyDefinition in that gap.
        /// </summary>
        internal string ContentItemName(string definitionId)
        {
            if (_contentCatalog == null)
            {
                return PrettyDefinition(definitionId);
            }
            return _contentCatalog.ItemName(definitionId);
        }

        internal ContentItemDefinitionDto? ContentItemDetail(string definitionId) => _contentCatalog?.ItemDetail(definitionId);

        // ---- Inventory ----

        internal event Action? InventoryChanged;

        /// <summary>
        /// Does nothing unless the world is ready, the client is connected and no relocation is
        /// running. Refreshing _lastSnapshotAt keeps suspended time from counting as stream
        /// silence, and the ping is not awaited.
        /// </summary>
        void OnAppResumed()
        {
            // On resume, ping a live connection and allow a silent grace window before a visible reconnect.
            if (!_ready || _platform is not { IsConnected: true } || _relocationInFlight)
            {
                return;
            }
            _lastSnapshotAt = Time.unscaledTime;
            _silentReconnectUntil = Time.unscaledTime + ResumeSilentGraceSeconds;
            _platform.PingAsync();
        }

        /// <summary>
        /// Escalates once, after the silent window has expired while the world is still not ready.
        /// For example, a resume at t=50 opens a window to t=58, and if not ready by then the
        /// loading screen appears. Zeroing the field prevents a repeat.
        /// </summary>
        void TickSilentReconnectEscalation()
        {
            if (_silentReconnectUntil <= 0f || _ready)
            {
                return;
            }
            if (Time.unscaledTime < _silentReconnectUntil)
            {
                return;
            }
            _silentReconnectUntil = 0f;
            _ui!.ShowLoading("Connection lost — reconnecting…");
            SetBootStatus("connection lost — reconnecting…", danger: true);
        }

        /// <summary>
        /// Runs one connect attempt end to end: it tears down the old session, resolves or
        /// provisions the account, ensures a spawn anchor, gets a ticket and connects a candidate
        /// client. Only after that is the candidate promoted to _platform and the HUD shown. The
        /// result tells the caller whether to retry, stop or do nothing.
        /// </summary>
        async Task<WorldEntryResult> EnterPlatformWorldAsync()
        {
            // The lease's generation stamps every frame this attempt queues. An invalid lease
            // means no connect may start now.
            WorldSessionLease lease = _worldLifecycle.BeginConnect();
            if (!lease.IsValid)
            {
                return WorldEntryResult.Cancelled;
            }

            PlatformWorldClient? candidate = null;
            try
            {
                // EnsureCurrent follows every await, so a cancelled or superseded attempt throws
                // and leaves through the Cancelled catch before it touches shared state.
                EnsureCurrent(lease);
                _ready = false;
                _platform?.Dispose();           // never leave two live sessions running
                _platform = null;
                // Reveal gate, camera alignment, catalog and queued frames are reset so nothing
                // from the previous session leaks into this one's readiness checks.
                _revealPending = false;
                _firstSnapshotSeen = false;
                _firstObjectSyncSeen = false;
                _entryCameraState.Reset();
                _worldReadyAt = 0f;
                _lastObjectSyncAt = 0f;
                _contentCatalog = null;
                _contentPollAt = 0f;
                ClearPendingPlatformFrames();
                // Tracked interactions and any deploy placement from the previous session are
                // ended before the new session begins.
                FailAllTrackedInteractions("disconnected");
                CancelDeployPlacement(true);

                // Who am I is authoritative; a brand-new account is finished by provisioning, once, and re-asked.
            PlatformMeResponse self;
            try { self = await _api.GetPlatformMeAsync(); }
            catch (GameApiException ex) when (IsNotProvisioned(ex))
            {
                // Provisioning runs at most once per attempt. If the second lookup still fails,
                // the exception leaves through the outer catches, where a not-provisioned error
                // gets its own retry message.
                EnsureCurrent(lease);
                SetBootStatus("Your account was created — finishing world setup…");
                await _api.ProvisionAsync();
                EnsureCurrent(lease);
                self = await _api.GetPlatformMeAsync();
            }
            EnsureCurrent(lease);
            string username = self.username!;
            // A missing account id becomes an empty string, which IsSelfAccount never matches.
            _selfAccountId = self.accountId ?? "";
            // Reward receipts belong to one account, so an ordinal mismatch with the previous
            // account clears them.
            if (!string.Equals(_receiptAccountId, _selfAccountId, StringComparison.Ordinal))
            {
                _rewardReceipts.Clear();
                _receiptAccountId = _selfAccountId;
            }

            // The XP line draws at world entry, so apply the carried XP before the bar wakes.
            ApplyCharacterXp(self.characterXp);

            // Spawn somewhere believable for a device, falling back to the default spot so nobody spawns in the sea.
            AnchorDto anchor = await _api.GetAnchorAsync();
            EnsureCurrent(lease);
            bool spawnedAtDefault = false;
            // No anchor, or one with no update time, means this account has never been placed, so
            // a spawn point is chosen now.
            if (anchor == null || string.IsNullOrEmpty(anchor.updatedAt))
            {
                SetBootStatus("Finding your location…");
                GeoFix? fix = await Location.TryGetFixAsync(FirstSpawnLocationTimeout, lease.Token);
                EnsureCurrent(lease);
                // Without a device fix, the default coordinates are used with zero accuracy.
                GeoFix chosen = fix ?? new GeoFix(defaultSpawnLatitude, defaultSpawnLongitude, accuracyMeters: 0f);
                spawnedAtDefault = fix is null;
                // Only a real fix refused as water (HTTP 400 containing WATER_BLOCKED) is retried
                // at the default spot. A refused default spot is not retried and reaches the outer
                // catch.
                try
                {
                    anchor = await _api.SetAnchorAsync(chosen.Latitude, chosen.Longitude,
                        fix is null ? "times_square_fallback" : "gps", fix?.AccuracyMeters ?? 0f);
                }
                catch (GameApiException ex) when (fix is not null && ex.StatusCode == 400
                    && ex.Message.Contains("WATER_BLOCKED", StringComparison.Ordinal))
                {
                    spawnedAtDefault = true;                                  // the fix was on water; fall back
                    anchor = await _api.SetAnchorAsync(defaultSpawnLatitude, defaultSpawnLongitude, "times_square_fallback", horizontalAccuracyMeters: 0);
                }
                EnsureCurrent(lease);
            }
            SetBootStatus(spawnedAtDefault
                ? "Location unavailable — spawned at a default spot. Move to yours in Settings ▸ Relocate."
                : "Entering the world…");
            double spawnLat = anchor.latitude;
            double spawnLon = anchor.longitude;

            // The same nonce goes with the ticket request and with ConnectAsync, tying the socket
            // to this ticket.
            var nonce = Guid.NewGuid().ToString("N");
            TicketResponse ticket = await _api.RequestGameSessionTicketAsync(nonce, Application.version, Application.platform.ToString());
            EnsureCurrent(lease);

            candidate = new PlatformWorldClient();
            // The handlers capture this local generation, not a field, so frames from this client
            // keep their stamp even after a later connect. The drains then discard them once that
            // generation is offline.
            int generation = lease.Generation;
            candidate.SnapshotReceived += (snapshot) => _pendingSnapshots.Enqueue((generation, snapshot));
            candidate.ObjectSyncReceived += (sync) => _pendingObjectSyncs.Enqueue((generation, sync));
            candidate.EventReceived += (worldEvent) => _pendingWorldEvents.Enqueue((generation, worldEvent));
            candidate.InteractionResultReceived += (result) => _pendingResults.Enqueue((generation, result));
            candidate.MovementRejected += (error) => _pendingMoveErrors.Enqueue((generation, error));
            candidate.ChatReceived += (chat) => _pendingChats.Enqueue((generation, chat));
            candidate.MailReceived += (mail) => _pendingMail.Enqueue((generation, mail));
            candidate.PresenceReceived += (presence) => _pendingPresence.Enqueue((generation, presence));
            candidate.Closed += (reason) => _pendingCloses.Enqueue((generation, reason));
            string? refusal = await candidate.ConnectAsync(
                EnvironmentSelector.Active.realtimeGatewayUrl, ticket.ticket, nonce,
                spawnLat, spawnLon, Application.version, Application.platform.ToString(), lease.Token);
            EnsureCurrent(lease);

            // A non-null refusal means the gateway declined entry. That is reported as Refused,
            // not retried.
            if (refusal != null)
            {
                _worldLifecycle.MarkOffline(generation);
                SetBootStatus("The realm refused entry: " + Short(refusal), danger: true);
                return WorldEntryResult.Refused;
            }
            // This fails if a newer attempt has superseded this one. The candidate is still local,
            // so the finally disposes it.
            if (!_worldLifecycle.TryMarkOnline(generation))
            {
                return WorldEntryResult.Cancelled;
            }

            // Drop the previous session's world visuals before the new one draws.
            ClearPlatformWorldVisuals();

                _silentReconnectUntil = 0f;
                _platform = candidate;
                // Nulling the local hands ownership to _platform, so the finally does not dispose
                // the live client.
                candidate = null;
                _selfPlayerId = _platform.EntityId;
                RecenterMap(spawnLat, spawnLon);
                _selfLat = spawnLat; _selfLon = spawnLon;
                _roamLat = spawnLat; _roamLon = spawnLon;

                // A guaranteed tap target until the server's own completion snapshot arrives.
                _selfMarker = CreateWorldSprite("sprite_player", new Color(0.15f, 0.8f, 0.3f), sortingOrder: 12, scale: 0.55f);
                // The marker is placed from the spawn coordinates straight away instead of waiting
                // for a snapshot.
                _selfMarker.position = map.GeoToWorldPosition(_selfLat, _selfLon);

                _territory = new GameObject("TerritoryOverlay").AddComponent<TerritoryOverlay>();
                _territory.Initialize(map);

                _walkRing = BuildWalkRing(walkRadiusMeters);
                _selfMarkerRenderer = _selfMarker.GetComponent<SpriteRenderer>();
                _walkRingRenderer = _walkRing.GetComponent<SpriteRenderer>();

                // Timers are relative to now. For a connect at t=0, object grace ends at 2, item
                // refresh is due at 15 and the reveal deadline is 20.
                _ready = true;
                _lastSnapshotAt = Time.unscaledTime;
                _platformItemsRefreshAt = Time.unscaledTime + 15;
                _revealPending = true;
                _revealDeadline = Time.unscaledTime + RevealDeadlineSeconds;
                _objectSyncGraceAt = Time.unscaledTime + ObjectSyncGraceSeconds;
                SetBootStatus($"in world as {username} — LIVE on the Rallavik platform");
                // UI hooks are attached once across reconnects so the dismissal handler is not
                // added twice.
                if (!_uiHooked)
                {
                    _uiHooked = true;
                    _ui!.AttachMenu(this, _api);
                    _ui.ContextMenu.Dismissed += () => _menuDismissedFrame = Time.frameCount;
                }
                // The HUD menu button cancels any placement first, so placement mode never
                // survives opening the menu.
                _ui!.ShowHud(this, () => { CancelDeployPlacement(false); _ui.ToggleMenu(); });
                _ui.ShowChatBar(this);
                _ui.AttachMail(this);

                // Not awaited. It checks its own generation, so a reconnect mid-load discards its
                // results.
                _ = RefreshEntryPresentationAsync(generation);
                return WorldEntryResult.Connected;
            }
            catch (OperationCanceledException) when (
                lease.Token.IsCancellationRequested || !_worldLifecycle.IsCurrent(lease.Generation))
            {
                // Only cancellations caused by this lease count as Cancelled. Other
                // OperationCanceledExceptions fall to the generic catch and become retryable.
                return WorldEntryResult.Cancelled;
            }
            catch (GameApiException ex) when (ex.IsUpdateRequired)
            {
                // An outdated client is marked offline and refused, so no retry loop starts.
                _worldLifecycle.MarkOffline(lease.Generation);
                _ui!.ShowUpdateRequired();
                return WorldEntryResult.Refused;
            }
            catch (Exception ex)
            {
                // A superseded attempt's failure is reported as Cancelled without changing the
                // lifecycle or status.
                if (!_worldLifecycle.IsCurrent(lease.Generation))
                {
                    return WorldEntryResult.Cancelled;
                }
                _worldLifecycle.MarkOffline(lease.Generation);
                SetBootStatus(ex is GameApiException gae && IsNotProvisioned(gae)
                    ? "Account created — the world is still setting you up. Retrying…"
                    : "Connection trouble — retrying…", danger: true);
                Debug.LogException(ex);
                return WorldEntryResult.RetryableFailure;
            }
            finally
            {
                // The candidate is non-null here only if it was never promoted, so a live session
                // is never disposed.
                candidate?.Dispose();
            }
        }

        /// <summary>
        /// Matches a 404 whose message carries the profile_not_provisioned marker; the comparison
        /// is ordinal and case-sensitive.
        /// </summary>
        static bool IsNotProvisioned(GameApiException ex)
            => ex.StatusCode == 404 && ex.Message.Contains("profile_not_provisioned", StringComparison.Ordinal);

        /// <summary>
        /// Throws for a cancelled token, and also when a newer connect has replaced this lease,
        /// using the same exception type so both take the Cancelled path.
        /// </summary>
        void EnsureCurrent(WorldSessionLease lease)
        {
            lease.Token.ThrowIfCancellationRequested();
            if (!_worldLifecycle.IsCurrent(lease.Generation))
            {
                throw new OperationCanceledException(lease.Token);
            }
        }

        /// <summary>
        /// Loads the content catalog, then item, chat-history and mail refreshes in sequence. A
        /// failed initial catalog load is logged and the catalog is still installed if the
        /// generation is online. Every step rechecks the generation.
        /// </summary>
        async Task RefreshEntryPresentationAsync(int generation)
        {
            var catalog = new ContentCatalog(_api);
            try { await catalog.RefreshIfChangedAsync(); }
            catch (Exception ex)
            {
                if (_worldLifecycle.IsOnline(generation))
                {
                    Debug.LogWarning($"[content] initial load failed: {Short(ex.Message)}");
                }
            }
            if (!_worldLifecycle.IsOnline(generation))
            {
                return;
            }
            _contentCatalog = catalog;
            _contentPollAt = Time.unscaledTime + ContentPollSeconds;
            await RefreshPlatformItemsAsync(generation);
            // ChatState here is the property, so the persisted channel is loaded before its
            // history is requested.
            await RefreshChatHistoryAsync(generation, ChatState.ActiveChannel);
            await RefreshMailAsync(generation);
        }

        /// <summary>
        /// Re-anchors the player at the device location and reconnects. A second call while one is
        /// running returns false at once. Without a fix, desktop uses the default spot and mobile
        /// returns false with nothing changed.
        /// </summary>
        internal async Task<bool> RelocateToDeviceLocationAsync()
        {
            using var flight = _relocationGate.TryEnter();
            if (flight is null)
            {
                return false;
            }
            _relocationInFlight = true;
            try
            {
                GeoFix? fix = await Location.TryGetFixAsync(FirstSpawnLocationTimeout);
                GeoFix chosen;
                if (fix.HasValue)
                {
                    chosen = fix.Value;
                }
                else if (!Application.isMobilePlatform)
                {
                    chosen = new GeoFix(defaultSpawnLatitude, defaultSpawnLongitude, accuracyMeters: 0f);
                }
                else
                {
                    return false;
                }
                // The source label records whether the anchor came from the device or the default
                // spot.
                string source = fix.HasValue ? "gps" : "times_square_fallback";
                await _api.SetAnchorAsync(chosen.Latitude, chosen.Longitude, source, chosen.AccuracyMeters);

                // EnterPlatformWorldAsync disposes the old client itself before connecting again.
                _resumeReconnectPending = false;
                _ui!.ShowLoading("Relocating…");
                // Only a retryable failure starts an immediate reconnect; Refused and Cancelled
                // are left as they are.
                if (await EnterPlatformWorldAsync() == WorldEntryResult.RetryableFailure)
                {
                    StartReconnect(immediate: true);
                }
                return true;
            }
            finally
            {
                _relocationInFlight = false;
                // A reconnect deferred during the relocation runs here, but only when the
                // relocation did not itself leave the world ready.
                if (_resumeReconnectPending && !_ready && _worldLifecycle.CanConnect)
                {
                    _resumeReconnectPending = false;
                    StartReconnect(immediate: true);
                }
            }
        }

        /// <summary>
        /// Stores the status even before the UI exists, so later readers still see the latest boot
        /// message.
        /// </summary>
        void SetBootStatus(string status, bool danger = false)
        {
            _status = status;
            _ui?.SetLoadingStatus(status, danger);
        }

        /// <summary>
        /// Hides the loading screen once readiness has held for the post-ready hold, or at the
        /// deadline if readiness never came. For example, connect at t=0 with the last object sync
        /// at 3 and the camera and viewport settled by 4 gives ready at 4 and hides at 8.5. Once
        /// readiness is latched the deadline no longer applies, so readiness at 19.9 hides at 24.4.
        /// </summary>
        void TickRevealGate()
        {
            if (!_revealPending) { return; }
            float now = Time.unscaledTime;
            bool objectsQuiet = _firstObjectSyncSeen
                ? now >= _lastObjectSyncAt + ObjectSyncSettleSeconds
                : now >= _objectSyncGraceAt;
            bool workReady = _entryCameraState.IsAligned && objectsQuiet && map.ViewportSettled;
            if (workReady && _worldReadyAt <= 0f)
            {
                _worldReadyAt = now;
            }
            bool holdComplete = _worldReadyAt > 0f && now >= _worldReadyAt + PostReadyHoldSeconds;
            bool deadline = _worldReadyAt <= 0f && now >= _revealDeadline;
            if (!holdComplete && !deadline)
            {
                return;
            }
            _revealPending = false;
            // Markers snap to their positions once instead of gliding in from wherever they were
            // under the loading screen.
            _snapMarkersOnce = true;
            _ui!.HideLoading();
        }

        /// <summary>
        /// No-op without a connected client. A failure only updates the status text, and
        /// _moveInFlight is cleared in every case.
        /// </summary>
        async Task PlatformMoveAsync(double latitude, double longitude)
        {
            if (_platform is not { IsConnected: true })
            {
                return;
            }
            _moveInFlight = true;
            try { await _platform.SendMoveAsync(latitude, longitude); }
            catch (Exception ex) { _status = "move failed: " + Short(PlayerText(ex)); }
            finally { _moveInFlight = false; }
        }

        /// <summary>
        /// The interaction wrappers pass a player-facing label and a lambda that receives the id
        /// SendInteractionAsync supplies.
        /// </summary>
        Task PlatformAttackAsync(EnemyVisual enemy)
            => SendInteractionAsync("attack the wolf", (id) => _platform.AttackAsync(id, enemy.EnemyId));

        Task EngageBeingByIdAsync(string beingId)
            => SendInteractionAsync("attack", (id) => _platform.AttackAsync(id, beingId));

        Task RecallBeingAsync(string beingId)
            => SendInteractionAsync("recall", (id) => _platform.RecallAsync(id, beingId));

        Task SetStanceAsync(string beingId, string stance)
            => SendInteractionAsync("stance", (id) => _platform.SetStanceAsync(id, beingId, stance));
    }
}
