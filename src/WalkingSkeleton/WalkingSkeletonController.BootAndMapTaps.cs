using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using WalkingSkeleton.Config;
using WalkingSkeleton.Location;
using WalkingSkeleton.Map;
using WalkingSkeleton.Net;
using WalkingSkeleton.UiToolkit;

namespace WalkingSkeleton
{
    public sealed partial class WalkingSkeletonController : MonoBehaviour
    {
        // Short plain-English line for the combat feed. `attacker` and `target`
        // are already either "you" or a display name.
        private static string PlatformFeedLine(string attacker, string target, Rallavik.Contracts.Protobuf.World.V1.AttackResolvedEvent swing)
        {
            // The attacker's possessive is "your" for "you" ("the wolf dodges your attack").
            string possessive = attacker == "you" ? "your" : attacker + "'s";
            switch (swing.Outcome)
            {
                case "miss":
                    // The verb is left unsuffixed for "you" ("you miss") and takes a third-person
                    // -s or -es for a named attacker ("Bob misses").
                    return $"{attacker} miss{(attacker == "you" ? "" : "es")} {target}";
                case "dodge":
                    return $"{target} dodge{(target == "you" ? "" : "s")} {possessive} attack";
                case "parry":
                    return $"{target} parr{(target == "you" ? "y" : "ies")} {possessive} attack";
                case "block":
                    return $"{target} block{(target == "you" ? "" : "s")} {possessive} attack";
                case "glancing":
                    return string.Format("{0} graze{1} {2} for {3}", attacker, attacker == "you" ? "" : "s", target, swing.Damage);
                case "crit":
                    return string.Format("CRIT! {0} hit{1} {2} for {3}", attacker, attacker == "you" ? "" : "s", target, swing.Damage);
                // Any outcome string not listed above, including unknown ones, is reported as a
                // normal hit with its damage.
                default:
                    return string.Format("{0} hit{1} {2} for {3}", attacker, attacker == "you" ? "" : "s", target, swing.Damage);
            }
        }
        private IMapRenderer map { get => mapComponent; }

        // Re-snap threshold for the own marker: never below 150 m, and always
        // well beyond the walk radius.
        private double MarkerSnapMeters
        {
            get
            {
                // For example, a walk radius of 50 m gives max(150, 110) = 150 m, and a 100 m
                // radius gives 220 m.
                return Math.Max(150.0, walkRadiusMeters * 2.2);
            }
        }

        private ILocationProvider Location
        {
            get
            {
                // Created lazily on first use when no provider was assigned beforehand.
                return _location ?? (_location = new UnityLocationProvider());
            }
        }

        /// <summary>
        /// A non-positive configured range falls back to the walk radius.
        /// </summary>
        private double PlaceRangeMeters { get { return _placeRangeMeters > 0 ? _placeRangeMeters : walkRadiusMeters; } }

        private void Start()
        {
            // Keep the realm simulating while the window is unfocused on desktop;
            // mobile platforms handle backgrounding through the pause lifecycle.
            Application.runInBackground = !Application.isMobilePlatform;

            // Fall back to the scene's tile renderer when none is assigned.
            if (mapComponent == null)
            {
                mapComponent = FindAnyObjectByType<Spikes.TileRendering.TileRenderingSpike>();
            }

            if (mapComponent == null)
            {
                Debug.LogError("WalkingSkeleton: no TileRenderingSpike in scene.");
                return;
            }

            // Paired with the unsubscribe in OnDestroy.
            map.TapPerformed += OnMapTapped;
            // Taps over UI panels are excluded, so pressing a button does not also tap the map.
            map.PointerBlocked = UiInputGuard.IsPointerOverUi;
            _status = "";

            _ui = UiRoot.Attach(gameObject);
            _ui.SetMapRenderer(map);

            // The loading screen stays up until the environment and map are
            // resolved; then the auth screen takes over.
            _ui.ShowLoading("Waking the realm…");
            // Deliberately not awaited. Boot failures are reported through SetBootStatus rather
            // than thrown here.
            BootAsync();
        }

        // Resolve the build environment and configure the map before showing
        // the auth screen. Outside Development, an unconfigured map source
        // stops the boot.
        private async Task BootAsync()
        {
            try
            {
                await EnvironmentSelector.EnsureResolvedAsync();
            }
            catch (EnvironmentConfigException e)
            {
                SetBootStatus(e.Message, true);
                return;
            }

            EnvironmentConfig desiredEnvironment = EnvironmentSelector.Active;
            // Map configuration failing is fatal only outside the Development environment.
            if (!TryConfigureMap(desiredEnvironment, out string mapError))
            {
                if (desiredEnvironment.environmentName != "Development")
                {
                    SetBootStatus(mapError + " The release client refuses to use an unconfigured map source.", true);
                    return;
                }
                Debug.LogWarning($"[Map] {mapError} Continuing with the safe fallback background.");
            }

            _ui.ShowAuth(desiredEnvironment.apiBaseUrl, desiredEnvironment.environmentName, this);
        }

        private bool TryConfigureMap(EnvironmentConfig environment, out string error)
        {
            if (!ClientMapAccess.TryResolve(
                environment,
                Application.isMobilePlatform,
                out ResolvedMapAccess access,
                out error))
            {
                return false;
            }

            try
            {
                string userAgent = $"RallavikGame/{Application.version} " +
                                   $"(Unity; {Application.platform})";

                MapTilerRasterTileSource source = new MapTilerRasterTileSource(
                    access.MapStyleId,
                    access.StyleRevision,
                    access.ApiKey,
                    userAgent);

                map.Configure(new MapRendererConfiguration(
                    source,
                    access.CacheMegabytes * 1024L * 1024L));
                return true;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
            {
                error = "Map configuration was rejected: " + ex.Message;
                return false;
            }
        }

        // -- Called once signed in ---------------------
        public async void EnterWorld(GameApiClient api)
        {
            _api = api;
            _nodeArt = new NodeArtCache(api.BaseUrl, "resource-art", "nodeart");
            _itemArt = new NodeArtCache(api.BaseUrl, "item-art", "itemart");

            WorldEntryResult result = await EnterPlatformWorldAsync();
            // Only a retryable failure triggers a reconnect. Other failure results leave the
            // client as it is.
            if (result == WorldEntryResult.RetryableFailure)
            {
                // A retryable failure falls back to the normal reconnect loop.
                StartReconnect(false);
            }
        }

        private void OnDestroy()
        {
            // Detaches the tap handler before teardown, so a late tap cannot reach a destroyed
            // controller.
            if (map != null) map.TapPerformed -= OnMapTapped;
            ShutdownPlatformWorld();
            _api?.Dispose();
        }

        // Returning to the app, from a pause or a regained focus, resumes the
        // world connection.
        private void OnApplicationPause(bool paused)
        {
            if (!paused) { OnAppResumed(); ResumePlatformWorld(); } else { _worldLifecycle.Suspend(); _ready = false; }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus) { OnAppResumed(); ResumePlatformWorld(); }
        }

        private void OnApplicationQuit()
        {
            ShutdownPlatformWorld();
        }

        // -- Map tap routing -------------------------------------------
        private void OnMapTapped(GeoCoordinate coordinate)
        {
            double latitude = coordinate.Latitude;
            double longitude = coordinate.Longitude;
            if (!_ready) return;

            // A tap while a menu is open (or was just dismissed) only closes it,
            // instead of stacking a second menu on top.
            if (_ui.ContextMenu.IsOpen || (Time.frameCount - _menuDismissedFrame) <= 1)
            {
                _ui.ContextMenu.Hide();
                // Resetting the tap time keeps this closing tap from pairing with the next tap as
                // a double tap.
                _lastTapAt = 0f;
                return;
            }

            // With a deploy armed, the next map tap is just the spot the player
            // picked — no menu or tap-counting.
            if (_deployPlacementItemId != null)
            {
                // The armed item is copied and cleared before the async approach starts, so a
                // further tap cannot deploy it twice.
                string deployPlacementId = _deployPlacementItemId;
                string deployPlacementLabel = _deployPlacementLabel;
                _deployPlacementItemId = null;
                _deployPlacementLabel = null;
                // The deploy spot is fixed, so the target delegate returns constants. It must be
                // reached within 5 m.
                ApproachThenAsync(() => (latitude, longitude), DeployPlacementRangeMeters, "deploy " + deployPlacementLabel, () => PlatformDeployAsync(deployPlacementId));
                return;
            }

            // A single tap opens the world menu after a short grace window; a
            // second tap nearby within that window (or right after a walk)
            // walks there instead.
            double tapThreshold = TapThresholdMeters(latitude);
            // The && binds tighter than ||, so any tap within 0.4 s of the last walk counts as a
            // second tap, wherever it lands. A tap that follows a walk therefore keeps walking
            // instead of opening a menu.
            bool secondTap = (Time.unscaledTime - _lastTapAt) <= DoubleTapWindowSeconds
                             && MetersBetween(latitude, longitude, _lastTapLat, _lastTapLon) <= tapThreshold * 2
                             || (Time.unscaledTime - _lastWalkAt) <= DoubleTapWindowSeconds;
            _lastTapAt = Time.unscaledTime;
            _lastTapLat = latitude;
            _lastTapLon = longitude;

            // Any menu still waiting from the previous tap is cancelled. Only the newest tap
            // decides what happens.
            if (_pendingMenu != null) { StopCoroutine(_pendingMenu); _pendingMenu = null; }
            if (secondTap)
            {
                _lastWalkAt = Time.unscaledTime;
                MoveToAsync(latitude, longitude);
            }
            else
            {
                _pendingMenu = StartCoroutine(OpenMenuAfterTapWindow(latitude, longitude, tapThreshold));
            }
        }

        // Held until the double-tap window closes with no second tap.
        private IEnumerator OpenMenuAfterTapWindow(double latitude, double longitude, double tapThreshold)
        {
            // Realtime wait, so it matches the unscaled-time double-tap check and is not stretched
            // by time scale.
            yield return new WaitForSecondsRealtime(DoubleTapWindowSeconds);
            // Cleared before `_ready` is checked, so a stale handle is never later passed to
            // StopCoroutine.
            _pendingMenu = null;
            // The world can stop being ready during the wait, for example on a disconnect. In that
            // case no menu opens.
            if (!_ready) yield break;

            OpenContextMenu(latitude, longitude, tapThreshold);
        }

        // Single-tap shows the options for what the tap landed on; walking is
        // the separate double-tap gesture.
        private void OpenContextMenu(double latitude, double longitude, double tapThreshold)
        {
            List<TapCandidate> candidates = new List<TapCandidate>();
            CollectTapCandidates(latitude, longitude, tapThreshold, candidates);
            // A tap on empty space does nothing; there is no empty menu.
            if (candidates.Count == 0) return;

            // One candidate opens straight away, without a "What's here?" menu.
            if (candidates.Count == 1) { candidates[0].Open(); return; }

            // Sorted nearest-first, so the closest of several overlapping
            // markers is always on top.
            candidates.Sort((a, b) => a.Meters.CompareTo(b.Meters));
            WorldContextMenu.Entry[] entries = new WorldContextMenu.Entry[candidates.Count + 1];
            for (int i = 0; i < candidates.Count; i++)
            {
                TapCandidate c = candidates[i];
                entries[i] = new WorldContextMenu.Entry(c.Label, true, c.Open);
            }
            // The extra slot at the end of the array holds Cancel, after all candidates.
            entries[candidates.Count] = new WorldContextMenu.Entry("Cancel", true, () => { });

            ShowWorldMenu(latitude, longitude, "What's here?", entries);
        }

        // Every nearby thing the tap could refer to, measured in meters from
        // the tap to each marker's center. Each one opens its own focused menu
        // when chosen.
        private void CollectTapCandidates(double latitude, double longitude, double maxMeters, List<TapCandidate> candidates)
        {
            Vector3 tapWorld = map.GeoToWorldPosition(latitude, longitude);
            // Map world units are converted to meters at the tap latitude. The scale varies with
            // latitude.
            double metersPerUnit = 1.0 / map.MetersToWorldUnits(1.0, latitude);
            double MetersToMarker(double otherLat, double otherLon)
            {
                Vector3 markerPos = map.GeoToWorldPosition(otherLat, otherLon);
                // The distance is measured between rendered positions, so what counts as "near" is
                // what the player sees on screen.
                return Vector3.Distance(markerPos, tapWorld) * metersPerUnit;
            }

            foreach (var flag in _flags.Values)
            {
                double meters = MetersToMarker(flag.Latitude, flag.Longitude);
                // The comparison is strict, so a marker exactly at the threshold is not a
                // candidate.
                if (meters < maxMeters)
                {
                    candidates.Add(new TapCandidate(FlagMenuTitle(flag), meters, () => ShowFlagMenu(flag)));
                }
            }
            foreach (var other in _others.Values)
            {
                double meters = MetersToMarker(other.Latitude, other.Longitude);
                if (meters < maxMeters)
                {
                    candidates.Add(new TapCandidate(string.IsNullOrEmpty(other.Name) ? "Player" : other.Name, meters, () => ShowPlayerMenu(other)));
                }
            }
            foreach (var enemy in _enemies.Values)
            {
                // Markers outside visible territory are skipped, so hidden things cannot be found
                // by tapping.
                if (!IsInsideVisibleTerritory(enemy.Latitude, enemy.Longitude)) continue;
                double meters = MetersToMarker(enemy.Latitude, enemy.Longitude);
                if (meters < maxMeters)
                {
                    candidates.Add(new TapCandidate(EnemyMenuTitle(enemy), meters, () => ShowEnemyMenu(enemy)));
                }
            }
            foreach (var worker in _workers.Values)
            {
                if (!IsInsideVisibleTerritory(worker.Latitude, worker.Longitude)) continue;
                double meters = MetersToMarker(worker.Latitude, worker.Longitude);
                if (meters < maxMeters)
                {
                    string label = IsMineOwner(worker.OwnerAccountId) ? "Your Worker" : "Enemy Worker";
                    candidates.Add(new TapCandidate(label, meters, () => ShowWorkerMenu(worker)));
                }
            }
            foreach (var node in _nodes.Values)
            {
                if (!IsInsideVisibleTerritory(node.Latitude, node.Longitude)) continue;
                double meters = MetersToMarker(node.Latitude, node.Longitude);
                if (meters < maxMeters)
                {
                    candidates.Add(new TapCandidate(NodeMenuTitle(node), meters, () => ShowNodeMenu(node)));
                }
            }
            foreach (var pile in _groundItems.Values)
            {
                if (!IsInsideVisibleTerritory(pile.Latitude, pile.Longitude)) continue;
                double meters = MetersToMarker(pile.Latitude, pile.Longitude);
                if (meters < maxMeters)
                {
                    candidates.Add(new TapCandidate(GroundPileLabel(pile), meters, () => ShowGroundItemMenu(pile)));
                }
            }
            // Unclaimed ground within placing range offers to build a flag
            // there; it is always listed last.
            if (!IsPointClaimed(latitude, longitude)
                && MetersBetween(_roamLat, _roamLon, latitude, longitude) <= PlaceRangeMeters)
            {
                // The distance is double.MaxValue, so the nearest-first sort always puts this
                // entry last.
                candidates.Add(new TapCandidate("Unclaimed Land", double.MaxValue, () => ShowBuildFlagMenu(latitude, longitude)));
            }
        }

        // Client-derived ownership: a row's owner account id compared against
        // this account's own id.
        private bool IsMineOwner(string ownerAccountId)
        {
            // An empty or null owner id is never treated as this account's, even if
            // `_selfAccountId` is also empty.
            return !string.IsNullOrEmpty(ownerAccountId) && ownerAccountId == _selfAccountId;
        }

        private void ShowFlagMenu(FlagVisual flag)
        {
            List<WorldContextMenu.Entry> entries = new List<WorldContextMenu.Entry>();
            if (flag.IsMine)
            {
                BuildOwnerFlagMenu(flag, entries);
            }
            else
            {
                BuildNonOwnerFlagMenu(flag, entries);
            }
            // Destructive — goes through its own confirming screen, and is only
            // shown if the server granted the permission.
            if (flag.IsMine && _ui.Can("delete_flag"))
            {
                entries.Add(new WorldContextMenu.Entry("Delete Flag", true, () => ConfirmDeleteFlag(flag)));
            }
            entries.Add(new WorldContextMenu.Entry("Cancel", true, () => { }));
            ShowWorldMenu(flag.Latitude, flag.Longitude, FlagMenuTitle(flag), FlagMenuSubtitle(flag), entries.ToArray());
        }

        private void ShowPlayerMenu(OtherPlayer player)
        {
            bool canProfile = !string.IsNullOrEmpty(player.Name);
            // PvP isn't available yet; attacking a player only says so.
            var options = new List<WorldContextMenu.Entry>();
            options.Add(new WorldContextMenu.Entry("Attack Target", true, () => SetStatus("PvP isn't open yet — coming soon.")));
            options.Add(new WorldContextMenu.Entry("View Profile", canProfile, () => ShowPlayerProfileAsync(player.Name)));
            options.Add(new WorldContextMenu.Entry("Cancel", true, () => { }));
            ShowWorldMenu(player.Latitude, player.Longitude, canProfile ? player.Name : "Player", options.ToArray());
        }

        private string EnemyMenuTitle(EnemyVisual enemy)
        {
            bool mine = IsMineOwner(enemy.OwnerAccountId);
            if (enemy.Behavior == "shopkeeper")
            {
                return mine ? "Your Shopkeeper" : "Shopkeeper";
            }
            if (!mine)
            {
                // An unowned enemy is shown as a wild creature; an owned one is another player's
                // guard.
                return string.IsNullOrEmpty(enemy.OwnerAccountId) ? $"Wolf L{enemy.Level}" : $"Enemy Guard L{enemy.Level}";
            }
            return "Your Guard";
        }

        private void ShowEnemyMenu(EnemyVisual enemy)
        {
            bool mine = IsMineOwner(enemy.OwnerAccountId);
            if (enemy.Behavior == "shopkeeper")
            {
                ShowShopkeeperMenu(enemy, mine);
                return;
            }
            string title = EnemyMenuTitle(enemy);
            // Own guards can change stance, swap weapons, or be recalled, and are
            // never attackable; anything else can be attacked.
            var entries = new List<WorldContextMenu.Entry>();
            if (mine)
            {
                entries.Add(new WorldContextMenu.Entry("Follow Me", true, () => SetStanceAsync(enemy.EnemyId, "defensive")));
                entries.Add(new WorldContextMenu.Entry("Assist Me", true, () => SetStanceAsync(enemy.EnemyId, "assist")));
                entries.Add(new WorldContextMenu.Entry("Guard Here", true, () => SetStanceAsync(enemy.EnemyId, "guard")));
                entries.Add(new WorldContextMenu.Entry("Equip Weapon", true, () => EquipBestWeaponAsync(enemy.EnemyId)));
                entries.Add(new WorldContextMenu.Entry("Unequip", true, () => UnequipCompanionAsync(enemy.EnemyId)));
                entries.Add(new WorldContextMenu.Entry("Recall", true, () => RecallBeingAsync(enemy.EnemyId)));
                ShowWorldMenu(enemy.Latitude, enemy.Longitude, title, entries.ToArray());
            }
            else
            {
                entries.Add(new WorldContextMenu.Entry("Attack", true, () => ApproachThenAsync(() => (enemy.Latitude, enemy.Longitude), attackRangeMeters, "attack", () => EngageEnemyAsync(enemy))));
                ShowWorldMenu(enemy.Latitude, enemy.Longitude, title, entries.ToArray());
            }
        }

        // Own workers can be collected (when they have capacity) and recalled;
        // enemy workers can be attacked.
        private void ShowWorkerMenu(WorkerVisual worker)
        {
            if (IsMineOwner(worker.OwnerAccountId))
            {
                // Workers with no capacity only offer Recall. Collect is still shown when a worker
                // is empty, but it is disabled.
                var options = worker.Capacity > 0
                    ? new[]
                    {
                        new WorldContextMenu.Entry(worker.Carrying > 0 ? $"Collect ({worker.Carrying})" : "Collect (empty)", worker.Carrying > 0, () => CollectBeingAsync(worker.WorkerId, worker.Carrying)),
                        new WorldContextMenu.Entry("Recall", true, () => RecallBeingAsync(worker.WorkerId)),
                    }
                    : new[] { new WorldContextMenu.Entry("Recall", true, () => RecallBeingAsync(worker.WorkerId)) };
                ShowWorldMenu(worker.Latitude, worker.Longitude, "Your Worker", options);
                return;
            }
            ShowWorldMenu(worker.Latitude, worker.Longitude, "Enemy Worker", new[]
            {
                new WorldContextMenu.Entry("Attack", true, () => ApproachThenAsync(() => (worker.Latitude, worker.Longitude), attackRangeMeters, "attack", () => EngageBeingByIdAsync(worker.WorkerId))),
            });
        }

        private string NodeMenuTitle(NodeVisual node)
        {
            ContentResourceNodeDto def = _contentCatalog?.ResourceNode(node.DefinitionCode);
            // If there is no catalog definition or no positive capacity, the title falls back to a
            // generic wood label, which avoids showing a "/0" figure.
            if (def == null || node.Capacity <= 0)
            {
                return $"Tree ({node.RemainingYield} wood)";
            }
            return $"{def.displayName} ({node.RemainingYield}/{node.Capacity})";
        }

        private void ShowNodeMenu(NodeVisual node)
        {
            ContentResourceNodeDto def = _contentCatalog?.ResourceNode(node.DefinitionCode);
            string title = NodeMenuTitle(node);
            if (node.RemainingYield <= 0)
            {
                // Integer seconds left, floored at 0 so a late refill never shows as negative. For
                // example, 125 s is shown as "2:05".
                long wait = Math.Max(0L, (node.GatherableAtUnixMs - ServerClock.NowUnixMs) / 1000);
                ShowWorldMenu(node.Latitude, node.Longitude, title, new[]
                {
                    new WorldContextMenu.Entry($"Depleted — refills in {wait / 60}:{wait % 60:D2}", false, () => { }),
                });
                return;
            }
            // Gather reach comes from the node definition, falling back to the
            // default gather range.
            double reach = def != null && def.interactionRadiusMeters > 0
                ? def.interactionRadiusMeters
                : gatherRangeMeters;
            ShowWorldMenu(node.Latitude, node.Longitude, title, new[]
            {
                new WorldContextMenu.Entry("Gather", true, () => ApproachThenAsync(() => (node.Latitude, node.Longitude), reach, "gather", () => GatherAsync(node))),
            });
        }

        // ---- Ground item pile: Pick Up ---------------------------------
        private void ShowGroundItemMenu(GroundItemVisual pile)
        {
            ShowWorldMenu(pile.Latitude, pile.Longitude, "Dropped Items", new[]
            {
                new WorldContextMenu.Entry(GroundPickupLabel(pile), true, () => ApproachThenAsync(() => (pile.Latitude, pile.Longitude), PickupRangeMeters, "pick up", () => PickupPileAsync(pile))),
            });
        }

        private void ShowBuildFlagMenu(double latitude, double longitude)
        {
            ShowWorldMenu(latitude, longitude, "Open Ground", _contentCatalog?.PlayerFlagBuildRequirement(), new[]
            {
                new WorldContextMenu.Entry("Build Flag", true, () => ApproachThenAsync(() => (latitude, longitude), FlagBuildApproachMeters, "build the flag", () => PlaceFlagAsync(latitude, longitude))),
            });
        }

        private bool IsPointClaimed(double latitude, double longitude)
        {
            foreach (FlagVisual other in _flags.Values)
            {
                if (other.ClaimRadiusMeters > 0 && MetersBetween(latitude, longitude, other.Latitude, other.Longitude) <= other.ClaimRadiusMeters)
                {
                    return true;
                }
            }
            return false;
        }

        // Positions the context menu at the spot the player tapped, so the spot
        // stays in view while choosing.
        private void ShowWorldMenu(double latitude, double longitude, string title, params WorldContextMenu.Entry[] entries)
        {
            ShowWorldMenu(latitude, longitude, title, null, entries);
        }

        private void ShowWorldMenu(double latitude, double longitude, string title, string subtitle, params WorldContextMenu.Entry[] entries)
        {
            Camera camera = Camera.main;
            // Without a camera or UI, or with no entries, the menu silently does not show.
            if (camera == null || _ui == null || entries == null || entries.Length == 0) return;

            // Anchored at the given location projected to the screen, not at a
            // fixed screen position.
            Vector3 tapPoint = map.GeoToWorldPosition(latitude, longitude);
            // The cast drops the depth component and keeps only the screen x and y.
            Vector2 anchor = (Vector2)camera.WorldToScreenPoint(tapPoint);
            _ui.ContextMenu.Show(anchor, title, subtitle, entries);
        }

        // Opens the public-profile overlay for a tapped player by username.
        internal Task ShowPlayerProfileAsync(string username)
        {
            if (!string.IsNullOrEmpty(username)) _ui?.OpenPlayerProfile(username);
            return Task.CompletedTask;
        }

        // Skipped while an engage is already in flight.
        private async Task EngageEnemyAsync(EnemyVisual enemy)
        {
            if (_engageInFlight) return;
            await PlatformAttackAsync(enemy);
        }

        // ---- Auto-walk into range, then act ---------------------------
        // Computes an approach point inside `rangeMeters` of the target, walks
        // there, then hands off to `interact` — but only once the player's own
        // marker is actually within range, since the target can keep moving
        // while the player walks over.
        private async Task ApproachThenAsync(Func<(double lat, double lon)> target, double rangeMeters, string verb, Func<Task> interact)
        {
            (double fromLat, double fromLon) = target();
            // The target is sampled once here to plan the walk. The loop below samples it again on
            // every poll.
            if (MetersBetween(_selfLat, _selfLon, fromLat, fromLon) > rangeMeters)
            {
                // Aim at 50% of range rather than its edge, leaving headroom for
                // a target that is still moving.
                (double approachLat, double approachLon) = PointToward(fromLat, fromLon, _selfLat, _selfLon, rangeMeters * 0.5);
                if (MetersBetween(approachLat, approachLon, _roamLat, _roamLon) > walkRadiusMeters)
                {
                    // The approach point lies outside the walk radius: aim for
                    // the in-radius spot toward the target (95% of the way, so it
                    // lands inside rather than on the boundary).
                    (approachLat, approachLon) = PointToward(_roamLat, _roamLon, fromLat, fromLon, walkRadiusMeters * 0.95);
                    // Even the best in-radius spot can leave the target out of reach. In that case
                    // no walk starts and the status explains why.
                    if (MetersBetween(approachLat, approachLon, fromLat, fromLon) > rangeMeters)
                    {
                        _status = $"too far away to {verb} — walk or travel closer first";
                        return;
                    }
                }
                _status = $"walking over to {verb}...";
                await MoveToAsync(approachLat, approachLon);
            }

            // Wait for the player's marker to actually reach range before firing
            // `interact`; the deadline keeps a drifting target from stranding
            // this forever.
            float deadline = Time.unscaledTime + WalkGlideMaxSeconds + 4f;
            while (Time.unscaledTime < deadline)
            {
                (double liveLat, double liveLon) = target();
                // Both the logical position and the rendered marker must be within range. The
                // marker can lag behind `_selfLat`/`_selfLon` while it glides.
                if (MetersBetween(_selfLat, _selfLon, liveLat, liveLon) <= rangeMeters
                    && MarkerWithinMeters(liveLat, liveLon, rangeMeters))
                {
                    await interact();
                    return;
                }
                await Task.Delay(100);
            }
            _status = $"couldn't get close enough to {verb}";
        }

        // Checks the rendered marker's position against the target, in meters,
        // in addition to the coordinate distance.
        private bool MarkerWithinMeters(double latitude, double longitude, double rangeMeters)
        {
            // With no rendered marker, only the coordinate check above decides.
            if (_selfMarker == null) return true;
            double metersPerUnit = 1.0 / map.MetersToWorldUnits(1.0, latitude);
            Vector3 targetPos = map.GeoToWorldPosition(latitude, longitude);
            return Vector3.Distance(_selfMarker.position, targetPos) * metersPerUnit <= rangeMeters;
        }

        // The point `meters` from `from` toward `toward`, never past `toward`.
        private (double lat, double lon) PointToward(double fromLat, double fromLon, double towardLat, double towardLon, double meters)
        {
            double distance = MetersBetween(fromLat, fromLon, towardLat, towardLon);
            // Below a millimetre the direction is undefined, and dividing by the distance could
            // blow up. The start point is returned as is.
            if (distance <= 0.001) return (fromLat, fromLon);
            // Clamped at 1.0 so the result never overshoots `toward`. For example, 30 m asked over
            // a 20 m gap gives fraction 1.0 and returns the `toward` point itself.
            double fraction = Math.Min(1.0, meters / distance);
            // Interpolates straight in degrees rather than along a great circle. Over walking
            // distances the gap between the two is negligible.
            return (fromLat + (towardLat - fromLat) * fraction, fromLon + (towardLon - fromLon) * fraction);
        }

        // Combat state as reported by the world connection.
        private bool IsInCombatNow => _platformInCombat;
    }
}
