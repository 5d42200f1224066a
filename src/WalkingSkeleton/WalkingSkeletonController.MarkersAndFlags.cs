/*
 * Draws and drives the map's world objects each frame: the player, other players, resource nodes,
 * ground item piles, enemies, workers and territory flags. Update runs once per frame. It drains
 * platform events and drops a stalled stream. It then places every marker at its projected
 * latitude/longitude, hides markers outside the walk radius around the roam anchor, and refreshes
 * their bars. LateUpdate runs after that and leashes the camera to the same anchor. RecenterMap
 * re-roots the world origin and sets `_cameraLeashResumeAfterFrame` and `_territoryDirty`, which
 * the per-frame code reads on later frames. Flag menus, dialogs and async actions pass player
 * choices to Platform* calls or the API and report outcomes through `_status`, while UpsertFlag
 * merges server flag data into `_flags` and marks the territory overlay for a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UIElements;
using WalkingSkeleton.Config;
using WalkingSkeleton.Lifecycle;
using WalkingSkeleton.Location;
using WalkingSkeleton.Map;
using WalkingSkeleton.Net;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using WalkingSkeleton.Inventory;
using WalkingSkeleton.Security;
using WalkingSkeleton.UiToolkit;

namespace WalkingSkeleton
{
    public sealed partial class WalkingSkeletonController : MonoBehaviour
    {
        /// <summary>
        /// Applies a server update to an enemy that is already tracked. Unknown ids are ignored.
        /// The enemy is removed when the state is "dead" or when hp is zero or below, so hp 0
        /// removes it even if the state says otherwise.
        /// </summary>
        private void ApplyEnemyState(string enemyId, int hp, string state)
        {
            if (!_enemies.TryGetValue(enemyId, out var enemy))
            {
                return;
            }

            enemy.Hp = hp;
            if (state == "dead" || hp <= 0)
            {
                // The marker is destroyed and the entry removed together, so Update never iterates
                // an enemy whose marker is gone.
                Destroy(enemy.Marker.gameObject);
                _enemies.Remove(enemyId);
            }
        }

        /// <summary>
        /// Thin wrapper that awaits the platform move with no local guards.
        /// </summary>
        private async Task MoveToAsync(double latitude, double longitude)
        {
            await PlatformMoveAsync(latitude, longitude);
        }

        /// <summary>Tap tolerance in meters: a fixed number of screen pixels converted to meters
        /// at the current camera zoom, so pan and zoom don't change how generous the target is.</summary>
        private double TapThresholdMeters(double latitude)
        {
            Camera cam = Camera.main;
            // With no main camera, a half-height of 2.5 world units is assumed so a threshold can
            // still be computed.
            double halfHeightWorld = cam != null ? cam.orthographicSize : 2.5d;
            // Inverting the map's one-meter scale gives meters per world unit. The scale depends
            // on latitude, so the tap's own latitude is passed.
            double metersPerWorldUnit = 1d / map.MetersToWorldUnits(1d, latitude);
            double worldUnitsPerScreenPixel = (halfHeightWorld * 2d) / Screen.height;
            const double thresholdPixels = 44d;
            // Example: orthographicSize 5 on a 1000-pixel-high screen gives 10/1000 = 0.01 world
            // units per pixel. The 44 pixels are then 0.44 world units, converted to meters by the
            // factor above.
            return thresholdPixels * worldUnitsPerScreenPixel * metersPerWorldUnit;
        }

        /// <summary>Distance in meters, computed from two points' world positions in the
        /// map's own projection rather than an independent geographic formula. This keeps
        /// territory-visibility tests consistent with what the player sees.</summary>
        private double MetersBetween(double latA, double lonA, double latB, double lonB)
        {
            // The scale is taken at the first point's latitude and applied to the whole distance,
            // so the result matches the rendered map rather than a geodesic distance.
            double metersPerWorldUnit = 1d / map.MetersToWorldUnits(1d, latA);
            return Vector3.Distance(
                       map.GeoToWorldPosition(latA, lonA),
                       map.GeoToWorldPosition(latB, lonB)) * metersPerWorldUnit;
        }

        /// <summary>True when the point lies within the walk radius around the current roam
        /// anchor.</summary>
        private bool IsInsideVisibleTerritory(double latitude, double longitude)
        {
            // The comparison is inclusive: a point exactly walkRadiusMeters from the anchor counts
            // as inside. It is evaluated every frame for every marker, and again when a flag menu
            // is built.
            return MetersBetween(latitude, longitude, _roamLat, _roamLon) <= walkRadiusMeters;
        }

        /// <summary>Second-stage presentation: a ground item shows a placeholder until its item
        /// art is available, then swaps in place and shrinks to map-marker scale. Items without
        /// art simply keep the placeholder.</summary>
        private void UpdateGroundItemPresentation(GroundItemVisual pile)
        {
            // Skips piles that already have art, have no renderer to draw into, or have no
            // definition id to look art up by. Once ArtApplied is set, this method does nothing
            // more for the pile.
            if (pile.ArtApplied || pile.Renderer == null || string.IsNullOrEmpty(pile.DefinitionId))
            {
                return;
            }

            // The null-conditional chain yields a null hash when there is no catalog or no detail
            // for the id. ItemSpriteFor then falls back to the embedded sprite for the definition.
            string artHash = _contentCatalog?.ItemDetail(pile.DefinitionId)?.artHash;
            Sprite art = ItemSpriteFor(pile.DefinitionId, artHash);
            // With no sprite yet, the placeholder stays. Update calls this every frame, so the
            // swap happens on the first frame the art is available.
            if (art == null)
            {
                return;
            }

            pile.Renderer.sprite = art;
            // The scale changes only together with the sprite swap, so the placeholder keeps its
            // own size.
            pile.Marker.localScale = Vector3.one * WorldVisuals.GroundItem.Scale;
            pile.ArtApplied = true;
        }

        /// <summary>Same second-stage pattern as ground piles: placeholder marker until the
        /// node's art is loaded, then swap in place. A depleted node is drawn faded.</summary>
        private void UpdateNodePresentation(NodeVisual node)
        {
            // Without a renderer there is no sprite or tint to change, so even the depleted fade
            // is skipped.
            if (node.Renderer == null)
            {
                return;
            }

            // The art lookup repeats every frame until it succeeds. EnsureLoading is re-issued
            // while the sprite is missing, and TryGet succeeds once the store has it. Nodes with
            // no catalog entry or an empty art hash keep the placeholder.
            if (!node.ArtApplied && _nodeArt != null)
            {
                ContentResourceNodeDto definition = _contentCatalog?.ResourceNode(node.DefinitionCode);
                if (definition != null && !string.IsNullOrEmpty(definition.artHash))
                {
                    _nodeArt.EnsureLoading(this, definition.artHash);
                    if (_nodeArt.TryGet(definition.artHash, out Sprite art))
                    {
                        node.Renderer.sprite = art;
                        // Loaded node art is always shown at a fixed 0.5 scale, whatever size the
                        // placeholder had.
                        node.Marker.localScale = Vector3.one * 0.5f;
                        node.ArtApplied = true;
                    }
                }
            }

            // The tint runs every frame independently of the art swap. A node whose yield comes
            // back above zero therefore returns to opaque white.
            bool depleted = node.RemainingYield <= 0;
            node.Renderer.color = depleted
                ? new Color(1f, 1f, 1f, 0.4f) // faded sprite = "stripped, waiting to respawn"
                : Color.white;
        }

        /// <summary>
        /// Reconnect escalation ticks before the readiness check, so it keeps running while the
        /// world is not ready; everything below waits for `_ready`.
        /// </summary>
        private void Update()
        {
            TickSilentReconnectEscalation();
            if (!_ready)
            {
                return;
            }

            DrainPlatformEvents();

            // Stall watchdog. While connected, if no snapshot time has been recorded for more than
            // StaleStreamSeconds, a close tagged with the current world generation is queued and
            // the platform is disposed. `_lastSnapshotAt` is reset first so the check doesn't fire
            // again on the following frames. Unscaled time keeps time-scale changes from affecting
            // the timeout.
            if (_ready && _platform is { IsConnected: true }
                && Time.unscaledTime - _lastSnapshotAt > StaleStreamSeconds)
            {
                _lastSnapshotAt = Time.unscaledTime;
                _pendingCloses.Enqueue((_worldLifecycle.CurrentGeneration, "world stream stalled"));
                _platform.Dispose();
            }

            TickRevealGate();

            // The player marker uses the glide motion. RenderTimerBar gets the bar field by ref,
            // so it can create or replace the bar stored on the owner.
            UpdatePlayerMarker(_selfMarker, _selfMotion, _selfLat, _selfLon);
            RenderTimerBar(ref _selfTimerBar, _selfMarker, _selfBusy);
            // Each other player is shown or hidden by territory first, then moved with its own
            // MarkerMotion state, then its timer bar is drawn.
            foreach (OtherPlayer other in _others.Values)
            {
                // Markers outside the visible territory are hidden.
                other.Marker.gameObject.SetActive(IsInsideVisibleTerritory(other.Latitude, other.Longitude));
                UpdatePlayerMarker(other.Marker, other.Motion, other.Latitude, other.Longitude);
                RenderTimerBar(ref other.TimerBar, other.Marker, other.Busy);
            }

            // Nodes and piles jump straight to their projected position each frame with no
            // smoothing, then get their art and fade pass.
            foreach (NodeVisual node in _nodes.Values)
            {
                node.Marker.gameObject.SetActive(IsInsideVisibleTerritory(node.Latitude, node.Longitude));
                node.Marker.position = map.GeoToWorldPosition(node.Latitude, node.Longitude);
                UpdateNodePresentation(node);
            }

            foreach (GroundItemVisual pile in _groundItems.Values)
            {
                pile.Marker.gameObject.SetActive(IsInsideVisibleTerritory(pile.Latitude, pile.Longitude));
                pile.Marker.position = map.GeoToWorldPosition(pile.Latitude, pile.Longitude);
                UpdateGroundItemPresentation(pile);
            }

            // Enemies and workers are smoothed through UpdateMarker and get a health bar from
            // their current and maximum hp.
            foreach (EnemyVisual enemy in _enemies.Values)
            {
                enemy.Marker.gameObject.SetActive(IsInsideVisibleTerritory(enemy.Latitude, enemy.Longitude));
                UpdateMarker(enemy.Marker, enemy.Latitude, enemy.Longitude);
                RenderHealthBar(ref enemy.HealthBar, enemy.Marker, enemy.Hp, enemy.MaxHp);
            }

            foreach (WorkerVisual worker in _workers.Values)
            {
                worker.Marker.gameObject.SetActive(IsInsideVisibleTerritory(worker.Latitude, worker.Longitude));
                UpdateMarker(worker.Marker, worker.Latitude, worker.Longitude);
                RenderHealthBar(ref worker.HealthBar, worker.Marker, worker.Hp, worker.MaxHp);
            }

            if (_walkRing != null)
            {
                // The ring marks the current roam anchor.
                _walkRing.position = map.GeoToWorldPosition(_roamLat, _roamLon);
                // The ring's scale is the full diameter in world units, taken at the anchor's
                // latitude. Example: a 100 m radius at 0.01 world units per meter gives a scale of
                // 2.
                float diameterWorld = (float)(2d * map.MetersToWorldUnits(walkRadiusMeters, _roamLat));
                _walkRing.localScale = new Vector3(diameterWorld, diameterWorld, 1f);
            }

            // Combat feedback: red while in combat, normal otherwise.
            Color combatColor = IsInCombatNow
                ? new Color(1f, 0.3f, 0.25f)
                : Color.white;
            // The self marker turns red in combat. The walk ring uses the same red in combat and
            // its configured walkRingColor otherwise.
            if (_selfMarkerRenderer != null)
            {
                _selfMarkerRenderer.color = combatColor;
            }
            if (_walkRingRenderer != null)
            {
                _walkRingRenderer.color = IsInCombatNow
                    ? combatColor
                    : walkRingColor;
            }

            // One server-clock reading is shared by all flags this frame, so every health and burn
            // bar is computed against the same instant.
            long serverNowMs = ServerClock.NowUnixMs;
            foreach (FlagVisual flag in _flags.Values)
            {
                flag.Pole.position = map.GeoToWorldPosition(flag.Latitude, flag.Longitude);
                // Health is computed from server time rather than only from the last update, so
                // the bar can change between server messages.
                RenderHealthBar(ref flag.HealthBar, flag.Pole, flag.CurrentHealth(serverNowMs), flag.MaxHealth);
                // BurnBusy is created on first render and then reused. Apply refreshes it from the
                // burn start/end timestamps each frame.
                flag.BurnBusy ??= new BusyView();
                flag.BurnBusy.Apply(flag.BurnStartedAtUnixMs, flag.BurnEndsAtUnixMs, serverNowMs);
                // The burn countdown uses the same timer strip as gather/travel, so a flag on
                // fire is obvious without a separate banner.
                RenderTimerBar(ref flag.BurnBar, flag.Pole, flag.BurnBusy);
            }

            // The claim overlay is rebuilt only when something set `_territoryDirty`, not every
            // frame. The flag is cleared before the rebuild. Every flag contributes a claim,
            // including flags outside the visible territory.
            if (_territoryDirty && _territory != null)
            {
                _territoryDirty = false;
                var claims = new List<TerritoryOverlay.Claim>(_flags.Count);
                foreach (FlagVisual flag in _flags.Values)
                {
                    claims.Add(new TerritoryOverlay.Claim(
                        flag.OwnerPlayerId, flag.IsMine, flag.Latitude, flag.Longitude, flag.ClaimRadiusMeters));
                }

                _territory.SetClaims(claims);
            }

            // Floating numbers and combat visuals advance last, after all markers have their new
            // positions.
            UpdateFloatingNumbers();
            _combatVisuals?.Tick(Time.deltaTime);
            // The one-shot snap is cleared at the very end, so every marker update in this frame
            // saw it. It therefore lasts exactly one Update.
            _snapMarkersOnce = false;
        }

        /// <summary>Keeps the camera within the pan limit around your roam center. Runs late so
        /// it is applied after this frame's other camera movement.</summary>
        private void LateUpdate()
        {
            // Skipped during the re-anchor grace window: the world just moved under the
            // camera, so clamping against the OLD focus point would snap it backwards.
            if (!_ready || !CameraLeashPolicy.CanApplyAfterRebase(Time.frameCount, _cameraLeashResumeAfterFrame))
            {
                // Nothing is clamped before the world is ready.
                return;
            }

            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }

            // Example: panLimitMeters 200 at 0.01 world units per meter lets the camera sit at
            // most 2 world units from the anchor. Both the limit and the focus are recomputed each
            // frame, so a moved anchor takes effect at once.
            Vector3 focusWorld = map.GeoToWorldPosition(_roamLat, _roamLon);
            Vector3 camPos = cam.transform.position;
            float maxWorldDist = (float)map.MetersToWorldUnits(panLimitMeters, _roamLat);
            Vector2 clamped = CameraLeashPolicy.ClampToRadius(camPos, focusWorld, maxWorldDist);
            // The camera is written only when clamping actually moved it. Its z stays unchanged,
            // so only the x/y position is leashed.
            if ((clamped - (Vector2)camPos).sqrMagnitude > Mathf.Epsilon)
            {
                cam.transform.position = new Vector3(clamped.x, clamped.y, camPos.z);
            }
        }

        /// <summary>World-origin re-anchor: centers the map on the given point.</summary>
        private void RecenterMap(double latitude, double longitude)
        {
            // Defer the camera leash for one frame so it isn't clamped against the old
            // world origin right after the map re-roots.
            _cameraLeashResumeAfterFrame = Time.frameCount + 1;
            // The resume frame is set before the map moves, so the LateUpdate that follows this
            // change is already suppressed.
            map.CenterOn(latitude, longitude);
            // The claims are painted in world units, which the new origin moves.
            _territoryDirty = true;
        }

        /// <summary>Moves a marker toward its geo position; it jumps straight there while
        /// `_snapMarkersOnce` is set or when it is farther away than the snap distance.</summary>
        private void UpdateMarker(Transform marker, double latitude, double longitude)
        {
            if (marker == null)
            {
                return;
            }

            Vector3 targetPosition = map.GeoToWorldPosition(latitude, longitude);
            // Squared distances are compared to avoid a square root. The snap distance is
            // converted to world units at the target's latitude.
            float teleportThresholdWorld = (float)map.MetersToWorldUnits(MarkerSnapMeters, latitude);
            bool shouldSnap = _snapMarkersOnce
                              || (marker.position - targetPosition).sqrMagnitude > teleportThresholdWorld * teleportThresholdWorld;

            if (shouldSnap)
            {
                marker.position = targetPosition;
            }
            else
            {
                // Lerp by deltaTime × markerLerpSpeed covers that fraction of the remaining gap
                // each frame, so the marker eases in and slows near the target. When the product
                // reaches 1, Lerp clamps it and the marker lands exactly on the target.
                marker.position = Vector3.Lerp(marker.position, targetPosition, Time.deltaTime * markerLerpSpeed);
            }
        }

        /// <summary>Walk presentation for a player marker: it snaps on a re-anchor or a jump
        /// beyond the snap distance, otherwise it glides to each new position over the time a
        /// walk at the presentation speed would take, bounded by a minimum and maximum glide
        /// time.</summary>
        private void UpdatePlayerMarker(Transform marker, MarkerMotion motion, double latitude, double longitude)
        {
            if (marker == null)
            {
                return;
            }

            Vector3 target = map.GeoToWorldPosition(latitude, longitude);
            float teleportThresholdWorld = (float)map.MetersToWorldUnits(MarkerSnapMeters, latitude);
            // A snap also resets the motion state to the new target with zero speed, so no glide
            // from the old position continues afterwards.
            if (_snapMarkersOnce || (marker.position - target).sqrMagnitude > teleportThresholdWorld * teleportThresholdWorld)
            {
                marker.position = target;
                motion.Target = target;
                motion.UnitsPerSecond = 0f;
                motion.HasTarget = true;
                return;
            }

            // Target changes under half a meter don't restart the glide. Small position jitter
            // therefore keeps the current speed instead of recomputing it every update.
            float minimumTargetDeltaWorld = (float)map.MetersToWorldUnits(0.5d, latitude);
            bool targetChanged = !motion.HasTarget
                                 || (target - motion.Target).sqrMagnitude > minimumTargetDeltaWorld * minimumTargetDeltaWorld;
            if (targetChanged)
            {
                motion.Target = target;
                motion.HasTarget = true;
                Vector3 measuredMove = target - marker.position;
                float remainingDistance = measuredMove.magnitude;
                // The duration is the time a walk at walkPresentationMetersPerSecond would take,
                // clamped to the glide bounds. Example: 20 m at 5 m/s gives 4 s before clamping.
                // Speed is the remaining world distance divided by that duration, so the marker
                // arrives as the duration ends.
                float durationSeconds = Mathf.Clamp(
                    (float)(remainingDistance / map.MetersToWorldUnits(1d, latitude)) / walkPresentationMetersPerSecond,
                    WalkGlideMinSeconds,
                    WalkGlideMaxSeconds);
                // A zero duration gives zero speed, and the assignment below then places the
                // marker on its target directly.
                motion.UnitsPerSecond = durationSeconds > 0f ? remainingDistance / durationSeconds : 0f;
            }

            // MoveTowards never overshoots, so the marker stops exactly on the target.
            marker.position = motion.UnitsPerSecond > 0f
                ? Vector3.MoveTowards(marker.position, target, motion.UnitsPerSecond * Time.deltaTime)
                : target;
        }

        private async Task GatherAsync(NodeVisual node)
        {
            // Thin wrapper that forwards the node to the platform gather call with no local
            // guards.
            await PlatformGatherAsync(node);
        }

        private string GroundPileLabel(GroundItemVisual pile)
        {
            // Currency piles show the quantity with invariant thousands separators. Example: 1500
            // with currency "gold" reads "1,500 Gold".
            if (pile.Kind == "currency")
            {
                return pile.Quantity.ToString("N0", CultureInfo.InvariantCulture) + " " + CurrencyLabel(pile.Currency);
            }

            string itemLabel = ContentItemName(pile.DefinitionId);
            // Only "stack" piles with more than one unit show a count. Any other kind shows just
            // the item name.
            if (pile.Kind == "stack" && pile.Quantity > 1)
            {
                return $"{pile.Quantity} {itemLabel}";
            }

            return itemLabel;
        }

        private string GroundPickupLabel(GroundItemVisual pile)
        {
            return "Pick up " + GroundPileLabel(pile);
        }

        private static string CurrencyLabel(string currency)
        {
            // Upper-cases the first character and keeps the rest as is. Example: "gold" gives
            // "Gold". A one-character name works because the range [1..] is then empty. Null or
            // empty gives "coins".
            if (!string.IsNullOrEmpty(currency))
            {
                return char.ToUpperInvariant(currency[0]) + currency[1..];
            }

            return "coins";
        }

        private async Task PickupPileAsync(GroundItemVisual pile)
        {
            (bool pickedUp, string responseStatus) = await PlatformPickupAsync(pile.ObjectId);
            // On failure, a non-empty platform status replaces `_status`. Otherwise the previous
            // status stays visible.
            if (pickedUp)
            {
                _status = "picked up";
            }
            else if (!string.IsNullOrEmpty(responseStatus))
            {
                _status = responseStatus;
            }
        }

        /// <summary>Aim-and-click deploy: arms a placement mode for the given item and tells the
        /// player to tap a spot.</summary>
        internal void BeginDeployPlacement(string itemInstanceId, string label)
        {
            // A non-null `_deployPlacementItemId` is what CancelDeployPlacement treats as armed.
            // The label is kept for the status text.
            _deployPlacementItemId = itemInstanceId;
            _deployPlacementLabel = label;
            _status = "tap a spot to deploy " + label + " — open the menu to cancel";
        }

        internal void CancelDeployPlacement(bool silent)
        {
            // Cancelling when nothing is armed is a no-op, so callers can call it unconditionally.
            // `silent` suppresses only the status message, not the reset.
            if (_deployPlacementItemId == null)
            {
                return;
            }

            _deployPlacementItemId = null;
            _deployPlacementLabel = null;
            if (!silent)
            {
                _status = "deploy canceled";
            }
        }

        /// <summary>Item art: the shared asset store when an art hash is known for this
        /// definition, else the embedded fallback sprite for the definition.</summary>
        internal Sprite ItemSpriteFor(string definitionId, string artHash)
        {
            // The asset store is tried first. The embedded sprite is loaded from Resources by a
            // path built from the definition id; Resources.Load returns null when no such asset
            // exists.
            Sprite art = ItemArtFor(artHash);
            if (art != null)
            {
                return art;
            }

            if (!string.IsNullOrEmpty(definitionId))
            {
                return Resources.Load<Sprite>("RallavikWorld/sprite_item_" + definitionId);
            }

            return null;
        }

        /// <summary>Resolves a content-art hash through the shared asset store (kicking off its
        /// load on a miss); null until / unless the sprite is actually in.</summary>
        internal Sprite ItemArtFor(string artHash)
        {
            // Returns null when there is no store or no hash, which makes ItemSpriteFor fall
            // through to the embedded sprite.
            if (_itemArt == null || string.IsNullOrEmpty(artHash))
            {
                return null;
            }

            // EnsureLoading is called on every lookup, so repeated per-frame calls keep requesting
            // art until it arrives. The result is null on a miss.
            _itemArt.EnsureLoading(this, artHash);
            return _itemArt.TryGet(artHash, out Sprite art) ? art : null;
        }

        private void ApplyNodeYield(string nodeId, int remainingYield)
        {
            // Yield updates for nodes that are not tracked are ignored.
            if (!_nodes.TryGetValue(nodeId, out NodeVisual node))
            {
                return;
            }

            node.RemainingYield = remainingYield;
            // Nodes whose respawn mode is "cooldown" stay on the map at zero yield.
            // UpdateNodePresentation then draws them faded until the yield comes back.
            if (remainingYield <= 0 && node.RespawnMode != "cooldown")
            {
                // Depleted nodes that don't respawn on a cooldown are removed.
                Destroy(node.Marker.gameObject);
                _nodes.Remove(nodeId);
            }
        }

        private async Task TravelAsync(FlagVisual flag)
        {
            // A move already in flight drops the request silently. Combat rejects it with a status
            // message instead.
            if (_moveInFlight)
            {
                return;
            }

            if (IsInCombatNow)
            {
                _status = "you are in combat — no traveling until the fight cools down";
                return;
            }

            await PlatformTravelAsync(flag);
        }

        private static string FlagMenuTitle(FlagVisual flag)
        {
            // Title precedence: custom name, then "Your …" for your own flag, then "<owner>'s …",
            // then the bare type name. Only the tier "hardened" changes the type name.
            if (!string.IsNullOrEmpty(flag.Name))
            {
                return flag.Name;
            }

            string typeName = flag.Tier == "hardened" ? "Hardened Flag" : "Flag";
            if (flag.IsMine)
            {
                return "Your " + typeName;
            }

            if (!string.IsNullOrEmpty(flag.OwnerName))
            {
                return $"{flag.OwnerName}'s {typeName}";
            }

            return typeName;
        }

        private static string FlagMenuSubtitle(FlagVisual flag)
        {
            // Any policy other than "public" or "private" reads "Normal", which matches the
            // default UpsertFlag assigns. Example: public with a fee of 1200 reads "Public - 1,200
            // Crowns".
            return flag.AccessPolicy switch
            {
                "public" => flag.FeeCrowns > 0
                    ? $"Public - {flag.FeeCrowns:N0} Crowns"
                    : "Public - Free",
                "private" => "Private",
                _ => "Normal",
            };
        }

        private void BuildOwnerFlagMenu(FlagVisual flag, List<WorldContextMenu.Entry> entries)
        {
            // Teleport stays listed during combat but disabled, with its label saying why.
            // TravelAsync also refuses travel in combat.
            entries.Add(new WorldContextMenu.Entry(
                IsInCombatNow ? "Teleport (in combat)" : "Teleport",
                !IsInCombatNow,
                () => TravelAsync(flag)));
            long nowMs = ServerClock.NowUnixMs;
            // Repair is offered while the flag is burning or below full health. A flag with
            // MaxHealth 0 gets it only while burning.
            if (flag.IsBurning || (flag.MaxHealth > 0 && flag.CurrentHealth(nowMs) < flag.MaxHealth))
            {
                entries.Add(new WorldContextMenu.Entry(
                    flag.IsBurning ? "Repair (put out fire)" : "Repair",
                    true,
                    () => PlatformRepairFlagAsync(flag)));
            }

            // Every tier except "hardened" can be upgraded, including "standard" and any other
            // value the server sends.
            if (flag.Tier != "hardened")
            {
                entries.Add(new WorldContextMenu.Entry(
                    "Upgrade to Hardened",
                    true,
                    () => PlatformUpgradeFlagAsync(flag)));
            }

            entries.Add(new WorldContextMenu.Entry(
                "Set Access…",
                true,
                () => ShowFlagAccessMenu(flag)));
            entries.Add(new WorldContextMenu.Entry(
                "Rename Flag",
                true,
                () => PromptFlagRename(flag)));
        }

        private void BuildNonOwnerFlagMenu(FlagVisual flag, List<WorldContextMenu.Entry> entries)
        {
            long nowMs = ServerClock.NowUnixMs;
            // Only public flags offer travel, with the fee in the label. Private flags offer no
            // access entry. Any other policy offers an access request to the owner.
            switch (flag.AccessPolicy)
            {
                case "public":
                    string travelLabel = flag.FeeCrowns > 0
                        ? $"Travel - {flag.FeeCrowns:N0} Crowns"
                        : "Travel - Free";
                    entries.Add(new WorldContextMenu.Entry(
                        IsInCombatNow ? "Travel (in combat)" : travelLabel,
                        !IsInCombatNow,
                        () => TravelWithFeeAsync(flag)));
                    break;
                case "private":
                    break;
                default:
                    entries.Add(new WorldContextMenu.Entry(
                        "Request Access",
                        true,
                        () => RequestPassageAsync(flag)));
                    break;
            }

            // Offensive actions are only offered inside the visible territory.
            if (IsInsideVisibleTerritory(flag.Latitude, flag.Longitude))
            {
                // The coordinates are supplied as a function, so the approach reads the flag's
                // current position when it runs rather than a copy taken now.
                entries.Add(new WorldContextMenu.Entry(
                    "Attack",
                    true,
                    () => ApproachThenAsync(
                        () => (flag.Latitude, flag.Longitude),
                        attackRangeMeters,
                        "attack the flag",
                        () => PlatformAttackFlagAsync(flag))));
                // Burn only on a weakened (≤50% HP) flag, and never an already-burning one.
                if (flag.MaxHealth > 0 && !flag.IsBurning
                    && flag.CurrentHealth(nowMs) <= Mathf.CeilToInt(flag.MaxHealth * 0.5f))
                {
                    // The burn threshold rounds half of MaxHealth up. Example: MaxHealth 101 gives
                    // CeilToInt(50.5) = 51, so health 51 qualifies and 52 does not.
                    entries.Add(new WorldContextMenu.Entry(
                        "Burn",
                        true,
                        () => ApproachThenAsync(
                            () => (flag.Latitude, flag.Longitude),
                            attackRangeMeters,
                            "burn the flag",
                            () => PlatformBurnFlagAsync(flag))));
                }
            }
        }

        private void ShowFlagAccessMenu(FlagVisual flag)
        {
            // Normal and Private set the policy with a zero fee. Public goes through the toll
            // prompt so a fee can be chosen. Cancel does nothing.
            ShowWorldMenu(flag.Latitude, flag.Longitude, "Set Flag Access", new[]
            {
                new WorldContextMenu.Entry("Normal", true,
                    () => PlatformSetFlagPolicyAsync(flag, "normal", 0)),
                new WorldContextMenu.Entry("Public", true,
                    () => PromptFlagToll(flag)),
                new WorldContextMenu.Entry("Private", true,
                    () => PlatformSetFlagPolicyAsync(flag, "private", 0)),
                new WorldContextMenu.Entry("Cancel", true, () => { }),
            });
        }

        private void PromptFlagRename(FlagVisual flag)
        {
            // Without a dialog host, renaming is simply not offered and nothing happens.
            if (_ui?.Dialogs == null)
            {
                return;
            }

            var card = new VisualElement();
            card.AddToClassList("cf-dialog-card");
            var title = new Label("Rename Flag") { pickingMode = PickingMode.Ignore };
            title.AddToClassList("cf-dialog-title");
            card.Add(title);
            var body = new Label("Up to 24 characters. Leave empty to clear.") { pickingMode = PickingMode.Ignore };
            body.AddToClassList("cf-dialog-body");
            card.Add(body);
            // The 24-character limit matches the hint text. The field starts with the current
            // name, or empty when the flag has none.
            var field = new TextField { maxLength = 24, value = flag.Name ?? "" };
            field.AddToClassList("cf-input");
            field.style.marginRight = 0f;
            card.Add(field);
            // Enter in the field submits instead of inserting a newline.
            PanelUi.SubmitOnEnter(field, () => DoRename(flag, field.value));

            var actions = new VisualElement { pickingMode = PickingMode.Ignore };
            actions.AddToClassList("cf-dialog-actions");
            actions.Add(PanelUi.RowButton("Cancel", false, () => _ui.Dialogs.Close()));
            actions.Add(PanelUi.RowButton("Save", true, () => DoRename(flag, field.value)));
            card.Add(actions);

            _ui.Dialogs.Show(card);
            // Focus goes to the field after the card is shown, so the player can type at once.
            field.Focus();
        }

        private async Task RequestPassageAsync(FlagVisual flag)
        {
            // The request is addressed by owner name, so it can't be sent until that name is
            // known.
            if (string.IsNullOrEmpty(flag.OwnerName))
            {
                SetStatus("This flag's owner is unknown right now — try again.");
                return;
            }

            try
            {
                var result = await _api.RequestPassageAsync(flag.OwnerName);
                // Only the state "granted" is reported as already allowed. Any other state is
                // reported as a new request.
                SetStatus(result.state == "granted"
                    ? $"{flag.OwnerName} already granted you passage."
                    : $"Passage requested — {flag.OwnerName} has been asked.");
            }
            catch (Net.GameApiException ex)
            {
                // The API's player-facing message is preferred, with a generic retry line when it
                // is null.
                SetStatus(ex.PlayerMessage ?? "The request didn't go through — try again.");
            }
            catch (Exception)
            {
                // Any other failure shows the same generic line instead of propagating out of the
                // menu action.
                SetStatus("The request didn't go through — try again.");
            }
        }

        private void PromptFlagToll(FlagVisual flag)
        {
            // Without a dialog host, the flag is made public with no fee.
            if (_ui?.Dialogs == null)
            {
                PlatformSetFlagPolicyAsync(flag, "public", 0);
                return;
            }

            // The toll dialog starts from the current fee and sends the chosen fee with the
            // "public" policy.
            TollDialog.Show(_ui.Dialogs, flag.FeeCrowns, fee => PlatformSetFlagPolicyAsync(flag, "public", fee));
        }

        private async Task TravelWithFeeAsync(FlagVisual flag)
        {
            if (_moveInFlight)
            {
                return;
            }

            if (IsInCombatNow)
            {
                _status = "you are in combat — no traveling until the fight cools down";
                return;
            }

            // Free flags travel immediately with no confirmation.
            if (flag.FeeCrowns <= 0)
            {
                await PlatformTravelAsync(flag);
                return;
            }

            // Without a dialog host, even a paid trip travels immediately.
            if (_ui?.Dialogs == null)
            {
                await PlatformTravelAsync(flag);
                return;
            }

            // For a paid trip, travel happens only from the confirm callback, after the player
            // accepts the fee.
            ConfirmDialog.Show(_ui.Dialogs, "Travel here?",
                $"This flag charges {flag.FeeCrowns:N0} crowns to travel. Pay and travel?", "Pay & Travel",
                false, () => PlatformTravelAsync(flag));
        }

        private async Task PlaceFlagAsync(double latitude, double longitude)
        {
            // Placement is refused until the world is ready and while another flag request is
            // pending.
            if (!_ready || _flagInFlight)
            {
                return;
            }

            await PlatformPlaceFlagAsync(latitude, longitude);
        }

        private void ConfirmDeleteFlag(FlagVisual flag)
        {
            // Without a dialog host, the flag is deleted immediately with no confirmation.
            if (_ui?.Dialogs == null)
            {
                DeleteFlagAsync(flag);
                return;
            }

            ConfirmDialog.Show(_ui.Dialogs, "Delete this flag?",
                "Are you sure? This removes the flag and unclaims its land. This can't be undone.", "Delete",
                true, () => DeleteFlagAsync(flag));
        }

        private async Task DeleteFlagAsync(FlagVisual flag)
        {
            try
            {
                // Success only updates the status. This method doesn't touch `_flags`. Only
                // GameApiException is caught here; other exceptions end the returned task.
                await _api.DeleteFlagAsync(flag.FlagId);
                _status = "flag deleted";
            }
            catch (Net.GameApiException ex)
            {
                _status = "could not delete flag: " + Short(PlayerText(ex));
            }
        }

        /// <summary>
        /// async void, so no caller can await or observe failures. It requires readiness, no
        /// enhance in flight, and an equipped instance id.
        /// </summary>
        private async void EnhanceWeapon()
        {
            if (!_ready || _enhanceInFlight || string.IsNullOrEmpty(_equippedInstanceId))
            {
                return;
            }

            await PlatformForgeAsync();
        }

        private void UpsertFlag(FlagResponse flag, float now)
        {
            // A newly seen flag gets a pole sprite at sorting order 9 and scale 0.45, colored by
            // ownership, and marks the territory for a rebuild.
            if (!_flags.TryGetValue(flag.flagId, out FlagVisual visual))
            {
                visual = new FlagVisual
                {
                    FlagId = flag.flagId,
                    OwnerPlayerId = flag.ownerPlayerId,
                    IsMine = flag.isMine,
                    Pole = CreateWorldSprite("sprite_flag", FlagPoleColor(flag.isMine), 9, 0.45f),
                };
                _flags[flag.flagId] = visual;
                _territoryDirty = true;
            }

            // A flag can change owner mid-session; pole color and territory follow the
            // latest server data.
            if (visual.OwnerPlayerId != flag.ownerPlayerId || visual.IsMine != flag.isMine)
            {
                // Only the pole tint is updated on an ownership change; the sprite itself is kept.
                visual.OwnerPlayerId = flag.ownerPlayerId;
                visual.IsMine = flag.isMine;
                visual.Pole.GetComponent<SpriteRenderer>().color = FlagPoleColor(flag.isMine);
                _territoryDirty = true;
            }

            // Exact comparisons: any change to position or claim radius, however small, triggers a
            // redraw of the claims.
            if (visual.Latitude != flag.latitude
                || visual.Longitude != flag.longitude
                || visual.ClaimRadiusMeters != flag.claimRadiusMeters)
            {
                _territoryDirty = true;
            }

            visual.OwnerName = flag.ownerName;
            visual.Latitude = flag.latitude;
            visual.Longitude = flag.longitude;
            visual.ClaimRadiusMeters = flag.claimRadiusMeters;
            visual.Health = flag.health;
            visual.MaxHealth = flag.maxHealth;
            // Defaults: a missing definition id or name becomes an empty string, a missing tier
            // "standard", and a missing policy "normal". The menu code can then compare these
            // strings without null checks.
            visual.DefinitionId = flag.definitionId ?? "";
            visual.Tier = string.IsNullOrEmpty(flag.tier) ? "standard" : flag.tier;
            visual.AccessPolicy = string.IsNullOrEmpty(flag.accessPolicy) ? "normal" : flag.accessPolicy;
            visual.FeeCrowns = flag.feeCrowns;
            visual.BurnStartedAtUnixMs = flag.burnStartedAtUnixMs;
            visual.BurnEndsAtUnixMs = flag.burnEndsAtUnixMs;
            visual.HpAtBurnStart = flag.hpAtBurnStart;
            visual.Name = flag.name ?? "";
            // LastSeenAt records the time passed in by the caller, not a clock read here.
            visual.LastSeenAt = now;
        }

        private static Color FlagPoleColor(bool isMine)
        {
            // Your own flags are blue and all others red. UpsertFlag uses these colors both at
            // creation and on an ownership change.
            return isMine
                ? new Color(0.25f, 0.5f, 1f)
                : new Color(0.85f, 0.2f, 0.25f);
        }

        private static Transform CreateWorldSprite(string spriteName, Color fallbackColor, int sortingOrder, float scale)
        {
            // Pixels per unit equal the texture width, so the sprite is one world unit wide
            // before `scale` is applied.
            var texture = Resources.Load<Texture2D>("RallavikWorld/" + spriteName);
            // A missing texture falls back to a plain colored marker with the same sorting order;
            // `scale` is not applied in that case.
            if (texture == null)
            {
                return CreateMarker(fallbackColor, sortingOrder);
            }

            var go = new GameObject(spriteName);
            var renderer = go.AddComponent<SpriteRenderer>();
            // The pivot is centered, and pixels per unit equal the texture width. A 64×128 texture
            // is therefore 1 unit wide and 2 units high before scaling.
            renderer.sprite = Sprite.Create(
                texture,
                new Rect(0f, 0f, texture.width, texture.height),
                new Vector2(0.5f, 0.5f),
                texture.width);
            renderer.sortingOrder = sortingOrder;
            go.transform.localScale = Vector3.one * scale;
            return go.transform;
        }
    }
}
