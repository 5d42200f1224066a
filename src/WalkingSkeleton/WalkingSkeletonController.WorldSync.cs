/*
 * Mirrors the server's world state into Unity scene objects for the platform world. Entity
 * snapshots update the local player's position, vitals, roam centre and camera, and create or
 * refresh markers for enemies, workers and other players, each keyed by entity id; markers not
 * refreshed within a grace period are pruned after every snapshot. Object syncs, one map cell at a
 * time, upsert flags, resource nodes and ground items and record each object's cell in
 * _objectCells, so that a full sync can delete objects that disappeared from that cell. World
 * event frames apply one-off changes such as swings, gathers, teleports, rewards and item use,
 * mostly by adjusting HP, markers and the _status line. ClearPlatformWorldVisuals destroys all of
 * these objects and empties every collection, so the next snapshot and sync rebuild the world from
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem.UI;
using WalkingSkeleton.Mail;
using WalkingSkeleton.Chat;
using WalkingSkeleton.Lifecycle;
using WalkingSkeleton.Location;
using WalkingSkeleton.Map;
using WalkingSkeleton.Net;
using WalkingSkeleton.Config;
using WalkingSkeleton.Inventory;
using WalkingSkeleton.Security;
using WalkingSkeleton.Travel;
using WalkingSkeleton.NetProblem;

namespace WalkingSkeleton
{
    public sealed partial class WalkingSkeletonController : MonoBehaviour
    {
        // ---------------------------------------------------------------- platform world

        private void ClearPlatformWorldVisuals()
        {
            // Every Destroy is guarded by a null check, but the fields and dictionaries are reset
            // in every case, so after this call no collection still holds an entry for a destroyed
            // marker.
            if (_selfMarker != null)
            {
                Destroy(_selfMarker.gameObject);
            }
            _selfMarker = null;
            _selfMarkerRenderer = null;

            _selfTimerBar = null;
            // Resets the local busy state together with the timer bar reference, so a rebuilt
            // world starts with the local player shown as not busy.
            _selfBusy.Active = false;
            DestroyWalkRing();
            if (_territory != null)
            {
                Destroy(_territory.gameObject);
            }
            _territory = null;

            foreach (OtherPlayer other in _others.Values)
            {
                if (other.Marker != null) Destroy(other.Marker.gameObject);
            }
            _others.Clear();
            foreach (EnemyVisual enemyVisual in _enemies.Values)
            {
                if (enemyVisual.Marker != null) Destroy(enemyVisual.Marker.gameObject);
            }
            _enemies.Clear();
            foreach (WorkerVisual workerVisual in _workers.Values)
            {
                if (workerVisual.Marker != null) Destroy(workerVisual.Marker.gameObject);
            }
            _workers.Clear();
            foreach (NodeVisual node in _nodes.Values)
            {
                if (node.Marker != null) Destroy(node.Marker.gameObject);
            }
            _nodes.Clear();
            foreach (GroundItemVisual item in _groundItems.Values)
            {
                if (item.Marker != null) Destroy(item.Marker.gameObject);
            }
            _groundItems.Clear();
            foreach (FlagVisual flag in _flags.Values)
            {
                if (flag.Pole != null) Destroy(flag.Pole.gameObject);
            }
            _flags.Clear();
            foreach (FloatingNumber number in _floatingNumbers)
            {
                if (number.Go != null) Destroy(number.Go);
            }
            _floatingNumbers.Clear();
            // Object cells are forgotten along with the object dictionaries, so a later full sync
            // for a cell does not find ids of objects that were already destroyed here.
            _objectCells.Clear();
            // Marks the territory for a redraw so that it reflects the now-empty flag set.
            _territoryDirty = true;
        }

        private void ApplyPlatformSnapshot(Rallavik.Contracts.Protobuf.World.V1.EntitySnapshot snapshot)
        {
            // Unscaled time is the clock used for every LastSeenAt stamp and for the prune
            // comparison, so a changed Time.timeScale does not alter how quickly entities expire.
            float now = Time.unscaledTime;

            var tunables = snapshot.Tunables;
            if (tunables != null)
            {
                // Each tunable overrides the local value only when positive, so a zero in the
                // snapshot keeps whatever value is already in force.
                if (tunables.MovementRadiusMeters > 0)
                    walkRadiusMeters = tunables.MovementRadiusMeters;
                if (tunables.PlaceRangeMeters > 0)
                    _placeRangeMeters = tunables.PlaceRangeMeters;
                // The WASD fallback's speed, once the server has spoken.
                if (tunables.MovementSpeedMetersPerSecond > 0)
                    walkPresentationMetersPerSecond = (float)tunables.MovementSpeedMetersPerSecond;
                // The ring is built around the radius in force; rebuild it when that radius changed.
                if (_walkRing != null && _walkRingBuiltForRadius > 0
                    && Math.Abs(walkRadiusMeters - _walkRingBuiltForRadius) / _walkRingBuiltForRadius > 0.05)
                {
                    // Rebuilds only when the relative change exceeds 5%. With a ring built for 100
                    // m, a new radius of 104 m gives 0.04 and the ring is kept, while 106 m gives
                    // 0.06 and the ring is rebuilt. The check that the built radius is above zero
                    // keeps this division from dividing by zero.
                    RebuildWalkRing();
                }
                // The four travel-cost values are applied as one group, gated only on the max-cost
                // distance being positive. Inside the group the free radius and the costs are
                // copied even when they are zero.
                if (tunables.TravelMaxCostDistanceMeters > 0)
                {
                    _travelFreeRadiusMeters = tunables.TravelFreeRadiusMeters;
                    _travelMinCost = tunables.TravelMinCostWayfeathers;
                    _travelMaxCost = tunables.TravelMaxCostWayfeathers;
                    _travelMaxCostDistanceMeters = tunables.TravelMaxCostDistanceMeters;
                }
            }

            // The first snapshot paints the world in before-state — no floats for what
            // happened while the operator wasn't looking.
            bool first = !_firstSnapshotSeen;

            // Both fields are written before the entity loop; first was read beforehand, so the
            // whole first snapshot is treated as before-state.
            _lastSnapshotAt = now;
            _firstSnapshotSeen = true;

            foreach (var entity in snapshot.Entities)
            {
                // An entity without a position is skipped entirely, so its LastSeenAt is not
                // refreshed and its marker can expire in PrunePlatformEntities.
                if (entity.Position == null)
                    continue;

                // The local player never gets an OtherPlayer marker; this branch only updates self
                // fields and the camera, then moves on to the next entity.
                if (entity.EntityId == _selfPlayerId)
                {
                    // The previous alignment state and coordinates are captured before they are
                    // overwritten, because the rebase check below compares the old position and
                    // roam centre with the new ones.
                    bool wasInitialized = _entryCameraState.IsAligned;
                    double previousLat = _selfLat;
                    double previousLon = _selfLon;
                    double previousRoamLat = _roamLat;
                    double previousRoamLon = _roamLon;
                    _selfLat = entity.Position.Latitude;
                    _selfLon = entity.Position.Longitude;
                    _platformInCombat = entity.InCombat;
                    // Busy state is applied against the server's clock from the snapshot, not the
                    // local clock.
                    _selfBusy.Apply(entity.Busy, snapshot.ServerNowUnixMs);
                    if (entity.Vitals != null)
                    {
                        int oldHp = _playerHp;
                        _playerHp = entity.Vitals.Hp;
                        _playerMaxHp = entity.Vitals.MaxHp;
                        // Healing feedback (a regen tick or a potion): a float, unless the
                        // operator already knows (their own potion) or this is the first
                        // snapshot (no floats for what they weren't watching happen).
                        if (!first && oldHp > 0 && _playerHp > oldHp && Time.unscaledTime >= _suppressSelfHealFloatUntil && _selfMarker != null)
                        {
                            // The float shows the difference, so HP rising from 40 to 55 displays
                            // +15. The oldHp > 0 test skips a jump from an unset or zero HP, and
                            // _suppressSelfHealFloatUntil is pushed forward by ItemUsed so a
                            // potion's heal is not floated twice.
                            SpawnCombatNumber("+" + (_playerHp - oldHp).ToString(), HealGreen, _selfMarker.position);
                        }
                    }
                    // A roam centre at exactly latitude 0 and longitude 0 is treated as absent,
                    // and the previous local roam centre is kept.
                    Rallavik.Contracts.Protobuf.Common.V1.WorldPosition authoritativeRoam = entity.RoamCenter;
                    if (authoritativeRoam != null
                        && (authoritativeRoam.Latitude != 0 || authoritativeRoam.Longitude != 0))
                    {
                        _roamLat = authoritativeRoam.Latitude;
                        _roamLon = authoritativeRoam.Longitude;
                    }
                    // A rebase is considered only when the camera state was already aligned before
                    // this snapshot. The policy receives the distance the player jumped, the
                    // distance the roam centre jumped, and a threshold that is the larger of
                    // panLimitMeters and MarkerSnapMeters.
                    bool entryCameraAligned = _entryCameraState.TryAlign();
                    bool cameraRebased = wasInitialized
                        && CameraLeashPolicy.ShouldRebaseForAuthoritativeDiscontinuity(
                            MetersBetween(previousLat, previousLon, _selfLat, _selfLon),
                            MetersBetween(previousRoamLat, previousRoamLon, _roamLat, _roamLon),
                            Math.Max(panLimitMeters, MarkerSnapMeters));
                    if (entryCameraAligned || cameraRebased)
                    {
                        // The map is recentred on a rebase, or when its centre is more than 1 m
                        // from the player after alignment. Either case also flags the territory
                        // for a redraw and asks for markers to be snapped once.
                        bool needsCameraRecenter = cameraRebased
                            || MetersBetween(
                                _selfLat,
                                _selfLon,
                                map.Center.Latitude,
                                map.Center.Longitude) > 1.0;
                        if (needsCameraRecenter)
                        {
                            RecenterMap(_selfLat, _selfLon);
                        }
                        _territoryDirty = true;
                        _snapMarkersOnce = true;
                    }
                    continue;
                }

                if (entity.Kind == Rallavik.Contracts.Protobuf.World.V1.EntityKind.Enemy)
                {
                    if (!_enemies.TryGetValue(entity.EntityId, out EnemyVisual enemyVisual))
                    {
                        // The marker is chosen by whether the definition code contains "wolf"; a
                        // missing Enemy submessage becomes an empty string and gets the plain dot.
                        // MarkerScale records the scale that matches the chosen marker, 0.42 or
                        // 0.16.
                        bool isWolf = (entity.Enemy?.DefinitionCode ?? "").Contains("wolf"); // prototype content dispatch
                        enemyVisual = new EnemyVisual
                        {
                            EnemyId = entity.EntityId,
                            Marker = isWolf
                                ? CreateWorldSprite("sprite_wolf", new Color(0.55f, 0.55f, 0.62f), 10, 0.42f)
                                : CreateMarker(new Color(0.55f, 0.55f, 0.62f), 10), // bone-grey dot
                            MarkerScale = isWolf ? 0.42f : 0.16f,
                        };
                        // New markers are placed at their geographic position right away instead
                        // of starting at the world origin.
                        enemyVisual.Marker.position = map.GeoToWorldPosition(entity.Position.Latitude, entity.Position.Longitude);
                        _enemies[entity.EntityId] = enemyVisual;
                    }
                    enemyVisual.Latitude = entity.Position.Latitude;
                    enemyVisual.Longitude = entity.Position.Longitude;
                    // The ?? fallbacks keep the previously known values whenever the Enemy
                    // submessage is missing from this snapshot.
                    enemyVisual.Level = entity.Enemy?.Level ?? enemyVisual.Level;
                    enemyVisual.DefinitionCode = entity.Enemy?.DefinitionCode ?? enemyVisual.DefinitionCode;
                    enemyVisual.Behavior = entity.Enemy?.Behavior ?? enemyVisual.Behavior;
                    enemyVisual.ShopCode = entity.Enemy?.ShopCode ?? enemyVisual.ShopCode;
                    // A missing owner becomes an empty string, unlike the enemy fields above,
                    // which keep their previous value.
                    enemyVisual.OwnerAccountId = entity.OwnerAccountId ?? "";
                    if (entity.Vitals != null)
                    {
                        int oldHp = enemyVisual.Hp;
                        enemyVisual.Hp = entity.Vitals.Hp;
                        enemyVisual.MaxHp = entity.Vitals.MaxHp;
                        if (!first && oldHp > 0 && enemyVisual.Hp > oldHp && enemyVisual.Marker != null
                            && enemyVisual.Marker.gameObject.activeSelf)
                        {
                            // The heal float appears only over an active marker, so healing on an
                            // enemy whose marker is hidden produces no number.
                            SpawnCombatNumber("+" + (enemyVisual.Hp - oldHp).ToString(), HealGreen, enemyVisual.Marker.position);
                        }
                    }
                    // Refreshing LastSeenAt on every sighting keeps the enemy out of the stale
                    // list in PrunePlatformEntities.
                    enemyVisual.LastSeenAt = now;
                    continue;
                }

                if (entity.Kind == Rallavik.Contracts.Protobuf.World.V1.EntityKind.Worker)
                {
                    if (!_workers.TryGetValue(entity.EntityId, out WorkerVisual workerVisual))
                    {
                        workerVisual = new WorkerVisual
                        {
                            WorkerId = entity.EntityId,
                            Marker = CreateMarker(new Color(0.82f, 0.62f, 0.28f), 9), // coin-gold worktag
                        };
                        // The label is attached once, when the worker marker is created, and its
                        // text is rewritten on every snapshot below.
                        workerVisual.Label = CreateLevelLabel(workerVisual.Marker); // "gather 2/6"
                        workerVisual.Marker.position = map.GeoToWorldPosition(entity.Position.Latitude, entity.Position.Longitude);
                        _workers[entity.EntityId] = workerVisual;
                    }
                    workerVisual.Latitude = entity.Position.Latitude;
                    workerVisual.Longitude = entity.Position.Longitude;
                    workerVisual.Activity = entity.Worker?.Activity ?? workerVisual.Activity;
                    workerVisual.Carrying = entity.Worker?.Carrying ?? workerVisual.Carrying;
                    workerVisual.Capacity = entity.Worker?.Capacity ?? workerVisual.Capacity;
                    workerVisual.OwnerAccountId = entity.OwnerAccountId ?? "";
                    if (entity.Vitals != null)
                    {
                        int oldHp = workerVisual.Hp;
                        workerVisual.Hp = entity.Vitals.Hp;
                        workerVisual.MaxHp = entity.Vitals.MaxHp;
                        if (!first && oldHp > 0 && workerVisual.Hp > oldHp && workerVisual.Marker != null
                            && workerVisual.Marker.gameObject.activeSelf)
                        {
                            SpawnCombatNumber("+" + (workerVisual.Hp - oldHp).ToString(), HealGreen, workerVisual.Marker.position);
                        }
                    }
                    workerVisual.LastSeenAt = now;
                    if (workerVisual.Label != null)
                    {
                        // With activity "working", 2 carried and capacity 6, the text reads
                        // "gather 2/6". A capacity of zero or less drops the count and shows only
                        // the activity word.
                        workerVisual.Label.text = workerVisual.Capacity > 0
                            ? $"{WorkerActivityLabel(workerVisual.Activity)} {workerVisual.Carrying}/{workerVisual.Capacity}"
                            : WorkerActivityLabel(workerVisual.Activity);
                    }
                    continue;
                }

                // Every entity that is not self, an enemy or a worker falls through to this branch
                // and is tracked as another player.
                if (!_others.TryGetValue(entity.EntityId, out OtherPlayer other))
                {
                    other = new OtherPlayer
                    {
                        // Gold = someone else's hero.
                        Marker = CreateWorldSprite("sprite_player", new Color(0.95f, 0.55f, 0.1f), 11, 0.55f),
                    };
                    other.Marker.position = map.GeoToWorldPosition(entity.Position.Latitude, entity.Position.Longitude);
                    _others[entity.EntityId] = other;
                }
                other.Latitude = entity.Position.Latitude;
                other.Longitude = entity.Position.Longitude;
                // An empty display name keeps the name already stored, so a snapshot that omits
                // the name does not blank it.
                if (!string.IsNullOrEmpty(entity.DisplayName))
                    other.Name = entity.DisplayName;
                other.Busy.Apply(entity.Busy, snapshot.ServerNowUnixMs);
                other.LastSeenAt = now;
            }

            // Pruning runs once per snapshot, after every listed entity has had its LastSeenAt
            // refreshed.
            PrunePlatformEntities(now);
        }

        private void PrunePlatformEntities(float now)
        {
            // Stale ids are collected first and removed afterwards, because a Dictionary cannot be
            // modified while it is being enumerated. Each list is created lazily, so no list is
            // allocated when nothing has expired. An entity last seen at 10.0 s is removed once
            // now minus 10.0 exceeds PlatformEntityGraceSeconds.
            List<string> staleEnemies = null;
            foreach (var pair in _enemies)
            {
                if (now - pair.Value.LastSeenAt > PlatformEntityGraceSeconds)
                    (staleEnemies ??= new List<string>()).Add(pair.Key);
            }
            if (staleEnemies != null)
            {
                foreach (string id in staleEnemies)
                {
                    Destroy(_enemies[id].Marker.gameObject);
                    _enemies.Remove(id);
                }
            }

            // Other players follow the same two-pass rule with the same grace period.
            List<string> stale = null;
            foreach (var pair in _others)
            {
                if (now - pair.Value.LastSeenAt > PlatformEntityGraceSeconds) // a missed snapshot window, not one missed packet
                    (stale ??= new List<string>()).Add(pair.Key);
            }
            if (stale != null)
            {
                foreach (string id in stale)
                {
                    Destroy(_others[id].Marker.gameObject);
                    _others.Remove(id);
                }
            }

            // Workers follow the same two-pass rule; only the marker object is destroyed here.
            List<string> staleWorkers = null;
            foreach (var pair in _workers)
            {
                if (now - pair.Value.LastSeenAt > PlatformEntityGraceSeconds)
                    (staleWorkers ??= new List<string>()).Add(pair.Key);
            }
            if (staleWorkers != null)
            {
                foreach (string id in staleWorkers)
                {
                    Destroy(_workers[id].Marker.gameObject);
                    _workers.Remove(id);
                }
            }
        }

        private static string WorkerActivityLabel(string activity)
        {
            // Any activity string not listed, including null, maps to the generic "work".
            switch (activity)
            {
                case "working": return "gather";
                case "to_home": return "haul";
                case "depositing": return "deposit";
                case "full": return "full";
                default: return "work";
            }
        }

        private void ApplyObjectSync(Rallavik.Contracts.Protobuf.World.V1.ObjectSync sync)
        {
            float now = Time.unscaledTime;
            // These timestamps are set on every sync, whether full or partial.
            _firstObjectSyncSeen = true;
            _lastObjectSyncAt = now;
            // A full sync lists every object in its cell. Any tracked object recorded in that cell
            // but absent from the list is removed before the upserts, while objects recorded in
            // other cells are left untouched.
            if (sync.Full)
            {
                var live = new HashSet<string>();
                foreach (var worldObject in sync.Objects) live.Add(worldObject.ObjectId);
                List<string> removed = null;
                foreach (var pair in _objectCells)
                {
                    if (pair.Value == sync.CellId && !live.Contains(pair.Key))
                        (removed ??= new List<string>()).Add(pair.Key);
                }
                if (removed != null) foreach (string id in removed) RemoveWorldObject(id);
            }
            // Upserts run before the explicit removals, so an id that appears in both lists ends
            // up removed.
            foreach (var worldObject in sync.Objects)
            {
                UpsertWorldObject(worldObject, sync.CellId, now);
            }
            foreach (string id in sync.RemovedObjectIds)
            {
                RemoveWorldObject(id);
            }
        }

        private void UpsertWorldObject(Rallavik.Contracts.Protobuf.World.V1.WorldObject worldObject, string cellId, float now)
        {
            // The cell is recorded for every kind of object first; a depleted node then removed
            // below has this entry cleared again by RemoveWorldObject.
            _objectCells[worldObject.ObjectId] = cellId;
            if (worldObject.Kind == Rallavik.Contracts.Protobuf.World.V1.ObjectKind.Flag && worldObject.Flag != null)
            {
                var flag = worldObject.Flag;
                // Flags are converted into a FlagResponse and passed through UpsertFlag. isMine is
                // true when the owner account equals _selfPlayerId.
                UpsertFlag(new FlagResponse
                {
                    flagId = worldObject.ObjectId,
                    ownerPlayerId = flag.OwnerAccountId,
                    ownerName = flag.OwnerName,
                    isMine = flag.OwnerAccountId == _selfPlayerId,
                    latitude = worldObject.Position.Latitude,
                    longitude = worldObject.Position.Longitude,
                    claimRadiusMeters = flag.ClaimRadiusMeters,
                    health = flag.Health,
                    maxHealth = flag.MaxHealth,
                    definitionId = flag.DefinitionId,
                    tier = flag.Tier,
                    accessPolicy = flag.AccessPolicy,
                    feeCrowns = flag.FeeCrowns,
                    burnStartedAtUnixMs = flag.BurnStartedAtUnixMs,
                    burnEndsAtUnixMs = flag.BurnEndsAtUnixMs,
                    hpAtBurnStart = flag.HpAtBurnStart,
                    name = flag.Name,
                }, now);
                return;
            }
            if (worldObject.Kind == Rallavik.Contracts.Protobuf.World.V1.ObjectKind.GroundItem && worldObject.GroundItem != null)
            {
                // A ground item's sprite and cached renderer are created only once; later syncs
                // overwrite only its data fields.
                if (!_groundItems.TryGetValue(worldObject.ObjectId, out GroundItemVisual visual))
                {
                    var look = WorldVisuals.GroundItem;
                    visual = new GroundItemVisual { ObjectId = worldObject.ObjectId, Marker = CreateWorldSprite(look.SpriteName, look.Fallback, look.SortingOrder, look.DotScale) };
                    visual.Renderer = visual.Marker.GetComponent<SpriteRenderer>();
                    visual.Marker.position = map.GeoToWorldPosition(worldObject.Position.Latitude, worldObject.Position.Longitude);
                    _groundItems[worldObject.ObjectId] = visual;
                }
                visual.Latitude = worldObject.Position.Latitude;
                visual.Longitude = worldObject.Position.Longitude;
                visual.Kind = worldObject.GroundItem.Kind;
                visual.ItemInstanceId = worldObject.GroundItem.ItemInstanceId;
                visual.DefinitionId = worldObject.GroundItem.DefinitionId;
                visual.Currency = worldObject.GroundItem.Currency;
                visual.Quantity = worldObject.GroundItem.Quantity;
                return;
            }
            if (worldObject.Kind == Rallavik.Contracts.Protobuf.World.V1.ObjectKind.ResourceNode && worldObject.Node != null)
            {
                // A node whose yield is zero or below is removed unless its respawn mode is
                // "cooldown". For example, a node with yield 0 in "cooldown" mode keeps its
                // marker, while a node with yield 0 in any other mode is deleted.
                bool regeneratesInPlace = worldObject.Node.RespawnMode == "cooldown";
                if (worldObject.Node.RemainingYield <= 0 && !regeneratesInPlace)
                {
                    RemoveWorldObject(worldObject.ObjectId);
                    return;
                }
                if (!_nodes.TryGetValue(worldObject.ObjectId, out NodeVisual visual))
                {
                    var look = WorldVisuals.ResourceNode;
                    visual = new NodeVisual { NodeId = worldObject.ObjectId, Marker = CreateWorldSprite(WorldVisuals.NodeSpriteName(worldObject.Node.DefinitionCode), look.Fallback, look.SortingOrder, look.Scale) };
                    visual.Renderer = visual.Marker.GetComponent<SpriteRenderer>();
                    visual.Marker.position = map.GeoToWorldPosition(worldObject.Position.Latitude, worldObject.Position.Longitude);
                    _nodes[worldObject.ObjectId] = visual;
                }
                visual.Latitude = worldObject.Position.Latitude;
                visual.Longitude = worldObject.Position.Longitude;
                visual.RemainingYield = worldObject.Node.RemainingYield;
                visual.DefinitionCode = worldObject.Node.DefinitionCode;
                visual.RespawnMode = worldObject.Node.RespawnMode;
                visual.Capacity = worldObject.Node.Capacity;
                visual.GatherableAtUnixMs = worldObject.Node.GatherableAtUnixMs;
                // Only nodes get a LastSeenAt stamp here; flags are stamped through UpsertFlag,
                // and ground items get no stamp.
                visual.LastSeenAt = now;
            }
        }

        /// <summary>
        /// Removes flags, nodes and ground items that lie more than 10,000 m from the given point.
        /// One list is shared across all three kinds because RemoveWorldObject looks the id up in
        /// every dictionary.
        /// </summary>
        private void PruneFarWorldObjects(double latitude, double longitude)
        {
            List<string> stale = null;
            foreach (var pair in _flags)
            {
                if (TravelMath.DistanceMeters(latitude, longitude, pair.Value.Latitude, pair.Value.Longitude) > 10000.0)
                    (stale ??= new List<string>()).Add(pair.Key);
            }
            foreach (var pair in _nodes)
            {
                if (TravelMath.DistanceMeters(latitude, longitude, pair.Value.Latitude, pair.Value.Longitude) > 10000.0)
                    (stale ??= new List<string>()).Add(pair.Key);
            }
            foreach (var pair in _groundItems)
            {
                if (TravelMath.DistanceMeters(latitude, longitude, pair.Value.Latitude, pair.Value.Longitude) > 10000.0)
                    (stale ??= new List<string>()).Add(pair.Key);
            }
            if (stale == null) return;
            foreach (string id in stale) RemoveWorldObject(id);
        }

        private void RemoveWorldObject(string objectId)
        {
            // Each dictionary is checked independently, so an unknown id does nothing. Only a flag
            // removal marks the territory dirty, since flags are what the territory is drawn from.
            _objectCells.Remove(objectId);
            if (_flags.TryGetValue(objectId, out FlagVisual flag)) { Destroy(flag.Pole.gameObject); _flags.Remove(objectId); _territoryDirty = true; }
            if (_nodes.TryGetValue(objectId, out NodeVisual node)) { Destroy(node.Marker.gameObject); _nodes.Remove(objectId); }
            if (_groundItems.TryGetValue(objectId, out GroundItemVisual item)) { Destroy(item.Marker.gameObject); _groundItems.Remove(objectId); }
        }

        private void ApplyWorldEvent(Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame frame)
        {
            // Event kinds not listed here are ignored, and EngagementStarted has no effect.
            switch (frame.EventCase)
            {
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.AttackResolved:
                    ApplyPlatformSwing(frame.AttackResolved);
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.EngagementStarted:
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.EngagementEnded:
                    if (frame.EngagementEnded.EntityId == _selfPlayerId
                        || frame.EngagementEnded.OtherEntityId == _selfPlayerId)
                    {
                        // Only engagements involving the local player change the status; "death"
                        // and unrecognised reasons keep the current status.
                        _status = frame.EngagementEnded.Reason switch
                        {
                            "death" => _status,
                            "leash" => "the wolf gave up the chase",
                            "disengaged" => "the fight broke off",
                            _ => _status,
                        };
                    }
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.ResourceGathered:
                    // Node yield is updated whoever gathered it, but the status line changes only
                    // for the local player's own gather.
                    ApplyNodeYield(frame.ResourceGathered.NodeId, frame.ResourceGathered.RemainingYield);
                    if (frame.ResourceGathered.ByEntityId == _selfPlayerId)
                        _status = $"gather complete — settling {frame.ResourceGathered.ItemCode} reward";
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.GatherCanceled:
                    if (frame.GatherCanceled.EntityId == _selfPlayerId)
                        _status = frame.GatherCanceled.Reason switch
                        {
                            "moved" => "gathering interrupted — you moved",
                            "node_depleted" => "someone got there first", // the contested race, legibly
                            _ => _status,
                        };
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.FlagPlaced:
                    if (frame.FlagPlaced.Flag != null)
                    {
                        // A placed flag goes through the same upsert as an object sync, filed
                        // under the flag's own cell id. The claim radius is printed with no
                        // decimals, so 25.4 shows as "claimed 25 m".
                        UpsertWorldObject(frame.FlagPlaced.Flag, frame.FlagPlaced.Flag.CellId, Time.unscaledTime);
                        if (frame.FlagPlaced.Flag.Flag?.OwnerAccountId == _selfPlayerId)
                            _status = $"flag planted — claimed {frame.FlagPlaced.Flag.Flag.ClaimRadiusMeters:F0} m";
                    }
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.FlagRemoved:
                    // A removed flag is deleted through the shared path, which also marks the
                    // territory for a redraw.
                    RemoveWorldObject(frame.FlagRemoved.FlagId);
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.Notice:
                    if (!string.IsNullOrEmpty(frame.Notice.Message))
                        _status = frame.Notice.Message;
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.EntityTeleported:
                    // A teleport jumps straight to the new position instead of walking there.
                    if (frame.EntityTeleported.EntityId == _selfPlayerId && frame.EntityTeleported.Position != null)
                    {
                        // The position and the roam centre both move to the new point, so the roam
                        // area is centred on the teleport destination.
                        _selfLat = frame.EntityTeleported.Position.Latitude;
                        _selfLon = frame.EntityTeleported.Position.Longitude;
                        _roamLat = _selfLat;
                        _roamLon = _selfLon;
                        RecenterMap(_selfLat, _selfLon);
                        if (_selfMarker != null)
                            _selfMarker.position = map.GeoToWorldPosition(_selfLat, _selfLon);
                        _snapMarkersOnce = true;
                        // Sweep the objects left far behind so the new horizon starts empty.
                        PruneFarWorldObjects(_selfLat, _selfLon);
                        _status = "teleported";
                    }
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.SkillXp:
                    // TryAccept gates each receipt id, and a rejected id skips the whole event, XP
                    // included. A new level takes precedence over the plain XP message.
                    if (!_rewardReceipts.TryAccept(frame.SkillXp.ReceiptId)) break;
                    ApplyXpGain(frame.SkillXp.XpGained);
                    if (frame.SkillXp.NewLevel > 0)
                        _status = $"{PrettyDefinition(frame.SkillXp.SkillId)} reached level {frame.SkillXp.NewLevel}!";
                    else if (frame.SkillXp.XpGained > 0)
                        _status = $"+{frame.SkillXp.XpGained:N0} {PrettyDefinition(frame.SkillXp.SkillId)} XP";
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.RewardGranted:
                    if (!_rewardReceipts.TryAccept(frame.RewardGranted.ReceiptId)) break;
                    // Rewards use the same receipt gate, so a rejected receipt neither changes the
                    // status nor triggers an inventory fetch.
                    _status = RewardReceiptMessage(frame.RewardGranted);
                    // Fetch the inventory on the next item poll.
                    _platformItemsRefreshAt = 0f;
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.ItemUsed:
                    // A reported HP of zero or less leaves the current HP unchanged.
                    if (frame.ItemUsed.HpAfter > 0) _playerHp = frame.ItemUsed.HpAfter;
                    _status = frame.ItemUsed.Effect == "heal"
                        ? $"restored {frame.ItemUsed.Magnitude} HP"
                        : $"used {ContentItemName(frame.ItemUsed.DefinitionId)}";
                    if (frame.ItemUsed.Effect == "heal" && frame.ItemUsed.Magnitude > 0 && _selfMarker != null)
                    {
                        SpawnCombatNumber($"+{frame.ItemUsed.Magnitude}", HealGreen, _selfMarker.position);
                        // For the next three seconds the snapshot path shows no self heal float,
                        // so the potion heal is not displayed twice.
                        _suppressSelfHealFloatUntil = Time.unscaledTime + 3f;
                    }
                    _platformItemsRefreshAt = 0f;
                    break;
                case Rallavik.Contracts.Protobuf.World.V1.WorldEventFrame.EventOneofCase.InventoryChanged:
                    _platformItemsRefreshAt = 0f;
                    break;
            }
        }

        private string RewardReceiptMessage(Rallavik.Contracts.Protobuf.World.V1.RewardGrantedEvent reward)
        {
            // With kind "stack" and amount 1500, the message reads "received 1,500" followed by
            // the item name, grouped per the current culture. Kind "item" leaves the amount out,
            // and an empty currency name falls back to the word "currency".
            string what = reward.Kind switch
            {
                "currency" when !string.IsNullOrEmpty(reward.Currency) => reward.Currency,
                "currency" => "currency",
                "stack" => ContentItemName(reward.DefinitionId),
                "item" => ContentItemName(reward.DefinitionId),
                _ => "reward",
            };
            return reward.Kind == "item" ? $"received {what}" : $"received {reward.Amount:N0} {what}";
        }

        private void ApplyPlatformSwing(Rallavik.Contracts.Protobuf.World.V1.AttackResolvedEvent swing)
        {
            // HP comes from the server's post-swing value; a tracked enemy at 0 HP or below is
            // marked "dead".
            bool attackerIsSelf = swing.AttackerEntityId == _selfPlayerId;
            bool defenderIsSelf = swing.DefenderEntityId == _selfPlayerId;
            // Combat HP is server-owned: mirror the post-swing value the server reports
            // rather than carrying client simulation.
            if (_enemies.ContainsKey(swing.DefenderEntityId))
            {
                ApplyEnemyState(
                    swing.DefenderEntityId,
                    swing.DefenderHpAfter,
                    swing.DefenderHpAfter <= 0 ? "dead" : "alive");
            }
            if (defenderIsSelf)
                _playerHp = swing.DefenderHpAfter;

            // The status changes only when the local player is involved, and the local player's
            // own attack takes precedence over being hit.
            if (attackerIsSelf)
                _status = PlatformFeedLine("you", "the wolf", swing);
            else if (defenderIsSelf)
                _status = swing.DefenderHpAfter <= 0
                    ? "you died! — respawned at your travel point"
                    : PlatformFeedLine("the wolf", "you", swing);

            // The attack animation plays only when both markers are on screen.
            Transform defender = MarkerFor(swing.DefenderEntityId);
            // MarkerFor may return null, so both markers are checked before use.
            Transform attacker = MarkerFor(swing.AttackerEntityId);
            if (attacker != null && defender != null && attacker.gameObject.activeSelf && defender.gameObject.activeSelf)
                PlayAttackVisual(attackerIsSelf, attacker.position, defender.position);
            // Damage rides the defender's marker as a floating number. A miss rides no marker.
            if (swing.Damage > 0 && defender != null && defender.gameObject.activeSelf)
                SpawnCombatNumber($"-{swing.Damage}", DamageRed, defender.position);
        }
    }
}
