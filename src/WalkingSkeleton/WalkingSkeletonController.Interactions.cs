/*
 * Turns player actions on shopkeepers, companions, flags, items and the weapon forge into server
 * interactions, and applies what the server sends back. Fire-and-forget actions go through
 * SendInteractionAsync, which tags each request with a fresh id and records a label under it.
 * Tracked actions also park a completion source under that id. DrainPlatformEvents, run from the
 * frame loop, empties the receive queues, drops frames whose connection generation is no longer
 * online, resolves labels and waiters by interaction id, and sets the status line. When it drains
 * a close, it marks the generation offline, fails every waiter and starts ReconnectAsync, which
 * retries with growing delays until an attempt connects, is refused or is cancelled, or connecting
 * is no longer allowed.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UiToolkit = WalkingSkeleton.UiToolkit;
using Net = global::WalkingSkeleton.Net;

namespace WalkingSkeleton
{
    public sealed partial class WalkingSkeletonController : MonoBehaviour
    {
        /// <summary>Equip the best owned weapon onto the companion. Picks the highest
        /// enhancement step among owned weapons. Logs a reason and does nothing when there
        /// is no weapon to give.</summary>
        private async Task EquipBestWeaponAsync(string beingId)
        {
            // Every failure in the fetch or send path is caught here and only logged, so the
            // fire-and-forget caller in a menu never sees a faulted task.
            try
            {
                var inventory = await _api.GetPlatformItemsAsync();
                Net.PlatformItemDto best = null;
                // A null inventory or a null item list is treated as empty, which ends in the
                // no-weapon log below.
                foreach (var item in inventory?.items ?? Array.Empty<Net.PlatformItemDto>())
                {
                    if (item.state != "owned") continue;
                    // Items whose definition the content catalog does not know, or whose slot is
                    // not the weapon slot, are skipped.
                    var definition = ContentItemDetail(item.definitionId);
                    if (definition == null || definition.equipSlot != "weapon") continue;
                    // The comparison is strict, so among weapons with the same step the first one
                    // in the listing is kept; e.g. steps 2, 5, 5 pick the first step-5 item.
                    if (best == null || item.enhancementStep > best.enhancementStep)
                    {
                        best = item;
                    }
                }
                if (best == null)
                {
                    Debug.Log("[companion] No owned weapon to equip.");
                    return;
                }
                // The lambda captures best, and its instance id is read only when
                // SendInteractionAsync invokes the send with the new interaction id.
                await SendInteractionAsync("equip", id => _platform.EquipCompanionAsync(id, beingId, best.itemInstanceId));
            }
            catch (Exception ex)
            {
                Debug.LogWarning($"[companion] Equip failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Unequips through the same untracked send path as equip; a refusal shows up later as a
        /// status line labelled unequip.
        /// </summary>
        private Task UnequipCompanionAsync(string beingId)
        {
            return SendInteractionAsync("unequip", id => _platform.UnequipCompanionAsync(id, beingId));
        }

        /// <summary>
        /// Shopkeeper context menu. Its owner can stock a weapon or recall it; another
        /// player's shop is browsed; a content shop lists its buy and sell lines.
        /// </summary>
        private void ShowShopkeeperMenu(EnemyVisual shop, bool mine)
        {
            // The owner's menu always has both entries, and the price shown is the same
            // StockPriceCrowns constant that StockBestWeaponAsync sends.
            if (mine)
            {
                var entries = new List<UiToolkit.WorldContextMenu.Entry>
                {
                    new UiToolkit.WorldContextMenu.Entry(
                        $"Stock Weapon ({StockPriceCrowns} cr)", true,
                        () => { _ = StockBestWeaponAsync(shop.EnemyId); }),
                    new UiToolkit.WorldContextMenu.Entry("Recall", true,
                        () => { _ = RecallBeingAsync(shop.EnemyId); })
                };
                ShowWorldMenu(shop.Latitude, shop.Longitude, "Your Shopkeeper", entries.ToArray());
                return;
            }

            // Someone else's shopkeeper is a PLAYER shop: browse its wares, each at its own
            // price, and buy one from there.
            if (!string.IsNullOrEmpty(shop.OwnerAccountId))
            {
                var playerEntries = new List<UiToolkit.WorldContextMenu.Entry>
                {
                    new UiToolkit.WorldContextMenu.Entry(
                        "Browse Wares", true,
                        () => { _ = BrowseShopWaresAsync(shop); })
                };
                ShowWorldMenu(shop.Latitude, shop.Longitude, "Player Shop", playerEntries.ToArray());
                return;
            }

            // A shop with no owner is a content shop: its stock lines come from the catalog
            // character named by the definition code, and a missing catalog or character yields no
            // lines.
            var character = _contentCatalog?.Character(shop.DefinitionCode);
            var wares = character?.shopEntries ?? Array.Empty<Net.ContentShopEntryDto>();
            var trades = new List<UiToolkit.WorldContextMenu.Entry>();
            // At most the first four stock lines are read. Each may add a buy entry, a sell entry,
            // both or neither, so the menu holds up to eight entries.
            for (var i = 0; i < wares.Length && i < 4; i++)
            {
                // line is declared inside the loop body, so each menu callback captures its own
                // stock line rather than the last one.
                var line = wares[i];
                // A zero or negative buy price means the line cannot be bought here.
                if (line.buyPriceCrowns > 0)
                {
                    trades.Add(new UiToolkit.WorldContextMenu.Entry(
                        $"Buy {ContentItemName(line.itemCode)} ({line.buyPriceCrowns} cr)", true,
                        () => { _ = ShopBuyAsync(shop.EnemyId, line.itemCode); }));
                }

                // Only a line with a sell price is offered for selling, so the menu never
                // offers what the shop would refuse.
                if (line.sellPriceCrowns > 0)
                {
                    trades.Add(new UiToolkit.WorldContextMenu.Entry(
                        $"Sell {ContentItemName(line.itemCode)} ({line.sellPriceCrowns} cr)", true,
                        () => { _ = ShopSellAsync(shop.EnemyId, line.itemCode); }));
                }
            }

            // With nothing to offer, no menu is opened and the player sees only the status text.
            if (trades.Count == 0)
            {
                _status = "this shop has nothing to trade";
                return;
            }

            // The catalog display name is the title when present; otherwise the generic word Shop
            // is used.
            var title = string.IsNullOrEmpty(character?.displayName) ? "Shop" : character.displayName;
            ShowWorldMenu(shop.Latitude, shop.Longitude, title, trades.ToArray());
        }

        /// <summary>A player shop's wares, browsed: each listing's own asking price, with
        /// a one-press buy. The menu is rebuilt from the live listing each time.</summary>
        private async Task BrowseShopWaresAsync(EnemyVisual shop)
        {
            Net.ShopListingDto[] listings;
            try
            {
                // A null listing array is treated as empty. The listing is fetched fresh each time
                // the menu opens, so the prices shown are those the server holds at that moment.
                listings = await _api.GetShopListingsAsync(shop.EnemyId) ?? Array.Empty<Net.ShopListingDto>();
            }
            catch (Exception ex)
            {
                // A fetch error ends the browse with a status line instead of an empty menu.
                _status = "could not browse the shop: " + Short(PlayerText(ex));
                return;
            }
            if (listings.Length == 0)
            {
                _status = "the shop is empty";
                return;
            }

            var entries = new List<UiToolkit.WorldContextMenu.Entry>();
            // Only the first four listings get a menu entry; later ones cannot be bought from this
            // menu.
            for (var i = 0; i < listings.Length && i < 4; i++)
            {
                var listing = listings[i];
                // The buy targets the listing id, not the item code, so the purchase is tied to
                // this exact listing and its asking price.
                entries.Add(new UiToolkit.WorldContextMenu.Entry(
                    $"Buy {ContentItemName(listing.definitionId)} ({listing.price} cr)", true,
                    () => { _ = ShopBuyListingAsync(shop.EnemyId, listing.listingId); }));
            }
            ShowWorldMenu(shop.Latitude, shop.Longitude, "Player Shop", entries.ToArray());
        }

        /// <summary>Buy one unit at a stock line's fixed price.</summary>
        private Task ShopBuyAsync(string beingId, string itemCode)
        {
            // Quantity is fixed at one unit per press.
            return SendInteractionAsync("buy", id => _platform.ShopBuyAsync(id, beingId, itemCode, 1));
        }

        /// <summary>Sell one item of this code at a stock line's price. The server resolves
        /// which owned item is sold.</summary>
        private Task ShopSellAsync(string beingId, string itemCode)
        {
            return SendInteractionAsync("sell", id => _platform.ShopSellAsync(id, beingId, itemCode, 1));
        }

        /// <summary>Buy from a player shop's live listing.</summary>
        private Task ShopBuyListingAsync(string beingId, string listingId)
        {
            return SendInteractionAsync("buy", id => _platform.ShopBuyListingAsync(id, beingId, listingId));
        }

        /// <summary>Stock the player's best owned weapon onto the shopkeeper at the flat
        /// starter price. Best-by-enhancement-step is the same pick the companion's equip uses.
        /// </summary>
        private async Task StockBestWeaponAsync(string beingId)
        {
            // Uses the same selection as EquipBestWeaponAsync: owned, known to the catalog, in the
            // weapon slot, highest enhancement step, with the first found winning ties.
            try
            {
                var inventory = await _api.GetPlatformItemsAsync();
                Net.PlatformItemDto best = null;
                foreach (var item in inventory?.items ?? Array.Empty<Net.PlatformItemDto>())
                {
                    if (item.state != "owned") continue;
                    var definition = ContentItemDetail(item.definitionId);
                    if (definition == null || definition.equipSlot != "weapon") continue;
                    if (best == null || item.enhancementStep > best.enhancementStep) best = item;
                }
                if (best == null)
                {
                    Debug.Log("[shop] No owned weapon to stock.");
                    return;
                }
                // The asking price is the constant StockPriceCrowns, the same figure shown on the
                // owner's menu entry.
                await SendInteractionAsync("stock", id => _platform.StockShopAsync(id, beingId, best.itemInstanceId, StockPriceCrowns));
            }
            catch (Exception ex)
            {
                Debug.LogWarning($"[shop] Stock failed: {ex.Message}");
            }
        }

        /// <summary>Collect a staked being's accrued yield. The expected unit count is
        /// recorded against the interaction id so the result can report it.</summary>
        private Task CollectBeingAsync(string beingId, int expectedUnits)
        {
            return SendInteractionAsync("collect", id =>
            {
                // Recorded before sending, like the label, so DrainPlatformEvents can say what was
                // collected even when the result arrives quickly.
                _pendingCollects[id] = expectedUnits;
                return _platform.CollectYieldAsync(id, beingId);
            });
        }

        // --- flag actions (server-authoritative) ---

        /// <summary>Deploying a platform item: the server claims the item and spawns the
        /// being.</summary>
        internal Task PlatformDeployAsync(string itemInstanceId)
        {
            // Untracked: the returned task only reflects the send. Acceptance or refusal arrives
            // later through DrainPlatformEvents.
            return SendInteractionAsync("deploy",
                id => _platform.DeployAsync(id, itemInstanceId));
        }

        /// <summary>
        /// The node and flag actions below share one pattern: one send per call, keyed by the
        /// entity id the visual holds, with the label reused in refusal text such as could not burn
        /// the flag followed by the reason.
        /// </summary>
        private Task PlatformGatherAsync(NodeVisual node)
        {
            return SendInteractionAsync("gather", id => _platform.GatherAsync(id, node.NodeId));
        }

        private Task PlatformPlaceFlagAsync(double latitude, double longitude)
        {
            return SendInteractionAsync("build a flag", id => _platform.PlaceFlagAsync(id, latitude, longitude));
        }

        private Task PlatformTravelAsync(FlagVisual flag)
        {
            return SendInteractionAsync("teleport", id => _platform.TravelAsync(id, flag.FlagId));
        }

        private Task PlatformAttackFlagAsync(FlagVisual flag)
        {
            return SendInteractionAsync("attack the flag", id => _platform.AttackFlagAsync(id, flag.FlagId));
        }

        private Task PlatformBurnFlagAsync(FlagVisual flag)
        {
            return SendInteractionAsync("burn the flag", id => _platform.BurnFlagAsync(id, flag.FlagId));
        }

        private Task PlatformRepairFlagAsync(FlagVisual flag)
        {
            return SendInteractionAsync("repair the flag", id => _platform.RepairFlagAsync(id, flag.FlagId));
        }

        private Task PlatformUpgradeFlagAsync(FlagVisual flag)
        {
            return SendInteractionAsync("upgrade the flag", id => _platform.UpgradeFlagAsync(id, flag.FlagId));
        }

        private Task PlatformSetFlagPolicyAsync(FlagVisual flag, string policy, long feeCrowns)
        {
            // The policy string becomes part of the label, so a refusal names the policy that was
            // asked for.
            return SendInteractionAsync("set flag access to " + policy,
                id => _platform.SetFlagPolicyAsync(id, flag.FlagId, policy, feeCrowns));
        }

        private Task PlatformRenameFlagAsync(FlagVisual flag, string name)
        {
            return SendInteractionAsync("rename the flag",
                id => _platform.RenameFlagAsync(id, flag.FlagId, name));
        }

        /// <summary>Remaining time, coarsening with its length.</summary>
        private static string FormatCountdown(long remainingMs)
        {
            // Negative input is clamped to zero. Examples: 3,725,000 ms is 1h 2m 5s and prints 1h
            // 2m; 90,000 ms prints 1m 30s; 400 ms truncates to 0 seconds and is raised to 1s, so
            // the text never says 0s.
            var remaining = TimeSpan.FromMilliseconds(Math.Max(0, remainingMs));
            if (remaining.TotalHours >= 1) return $"{(int)remaining.TotalHours}h {remaining.Minutes}m";
            if (remaining.TotalMinutes >= 1) return $"{(int)remaining.TotalMinutes}m {remaining.Seconds}s";
            return $"{Math.Max(1, (int)remaining.TotalSeconds)}s";
        }

        private async Task SendInteractionAsync(string label, Func<string, Task> send)
        {
            var platform = _platform;
            // Without a connection the action is dropped silently: no label is recorded and no
            // status is set.
            if (platform == null || !platform.IsConnected)
            {
                return;
            }
            // A new GUID in N format (32 hex digits, no hyphens) keys the label, the optional
            // collect count and the server's eventual result.
            var interactionId = Guid.NewGuid().ToString("N");
            // The label is stored before sending, so a result drained right after the send can
            // still name the action.
            _interactionLabels[interactionId] = label;
            try
            {
                await send(interactionId);
            }
            catch (Exception ex)
            {
                // The label (and a collect's count) is removed when sending fails, since no result
                // will ever arrive for it.
                _interactionLabels.Remove(interactionId);
                _pendingCollects.Remove(interactionId);
                // Only send failures land here; a refusal from the server arrives later as a
                // result and is reported by DrainPlatformEvents.
                _status = $"could not {label}: {Short(PlayerText(ex))}";
            }
        }

        // --- tracked interactions (the server is authoritative, the client
        // learns results from the receive path) ---

        /// <summary>
        /// An interaction whose outcome the caller needs — just like <see cref="SendInteractionAsync"/>
        /// it registers the label (and, unlike it, a completion source). Bounded: a result that
        /// never arrives becomes a refusal here rather than a wait forever.
        /// </summary>
        internal async Task<(bool Accepted, string Message)> SendTrackedInteractionAsync(string label, Func<string, Task> send)
        {
            var platform = _platform;
            if (platform == null || !platform.IsConnected)
            {
                // Unlike the untracked path, a missing connection is reported back to the caller
                // as a refusal.
                return (false, "Not connected.");
            }
            var interactionId = Guid.NewGuid().ToString("N");
            _interactionLabels[interactionId] = label;
            // Continuations run asynchronously, so resolving the waiter inside DrainPlatformEvents
            // does not run the caller's continuation in the middle of draining the result queue.
            var waiter = new TaskCompletionSource<(bool Accepted, string Message)>(TaskCreationOptions.RunContinuationsAsynchronously);
            _interactionWaiters[interactionId] = waiter;
            try
            {
                await send(interactionId);
            }
            catch (Exception ex)
            {
                _interactionLabels.Remove(interactionId);
                _interactionWaiters.Remove(interactionId);
                // A send failure removes both entries, since no result will arrive, and returns
                // the exception's player-facing text.
                return (false, Short(PlayerText(ex)));
            }

            // The waiter races a delay of TrackedInteractionTimeoutSeconds; the delay is not
            // cancelled when the waiter wins.
            var finished = await Task.WhenAny(waiter.Task, Task.Delay(TimeSpan.FromSeconds(TrackedInteractionTimeoutSeconds)));
            if (finished != waiter.Task)
            {
                // After a timeout both entries are removed. A result that arrives late then
                // resolves no waiter, and any refusal it carries is reported without a label, as
                // could not do that.
                _interactionLabels.Remove(interactionId);
                _interactionWaiters.Remove(interactionId);
                return (false, "The realm did not answer — try again.");
            }
            // The waiter has already completed here, so this await returns its result without
            // waiting.
            return await waiter.Task;
        }

        private void FailAllTrackedInteractions(string reason)
        {
            // Called on a drained close and on shutdown. Each pending caller receives a refusal
            // carrying the reason; labels are left in their dictionary.
            if (_interactionWaiters.Count == 0)
            {
                return;
            }
            foreach (var waiter in _interactionWaiters.Values)
            {
                // TrySetResult is used because a waiter could already hold a result, in which case
                // the first result is kept.
                waiter.TrySetResult((false, reason));
            }
            // Clearing after the loop rather than during it avoids changing the dictionary while
            // it is being enumerated.
            _interactionWaiters.Clear();
        }

        /// <summary>
        /// Exposes the travel-cost settings as one tuple: free radius, minimum and maximum cost,
        /// and the distance at which the maximum applies.
        /// </summary>
        internal (double FreeRadius, long Min, long Max, double MaxAt) TravelCostKnobs =>
            (_travelFreeRadiusMeters, _travelMinCost, _travelMaxCost, _travelMaxCostDistanceMeters);

        internal (double Lat, double Lon) SelfPosition => (_selfLat, _selfLon);

        internal Task<(bool Accepted, string Message)> PlatformTravelToLocationAsync(string locationId)
        {
            // Tracked, so the caller gets acceptance, the refusal text, or a timeout refusal.
            return SendTrackedInteractionAsync("teleport", id => _platform.TravelToLocationAsync(id, locationId));
        }

        internal Task<(bool Accepted, string Message)> PlatformDropItemAsync(string itemInstanceId)
        {
            return SendTrackedInteractionAsync("drop", id => _platform.DropItemAsync(id, itemInstanceId));
        }

        internal Task<(bool Accepted, string Message)> PlatformDropStackAsync(string definitionId, long quantity)
        {
            // A stack drop names a definition and a quantity rather than an item instance.
            return SendTrackedInteractionAsync("drop", id => _platform.DropStackAsync(id, definitionId, quantity));
        }

        internal Task<(bool Accepted, string Message)> PlatformDropCurrencyAsync(string currency, long quantity)
        {
            return SendTrackedInteractionAsync("drop", id => _platform.DropCurrencyAsync(id, currency, quantity));
        }

        internal Task<(bool Accepted, string Message)> PlatformPickupAsync(string objectId)
        {
            return SendTrackedInteractionAsync("pick up", id => _platform.PickupAsync(id, objectId));
        }

        /// <summary>Use an owned item from the realm inventory; the server applies the
        /// effect.</summary>
        internal Task<(bool Accepted, string Message)> PlatformUseAsync(string definitionId)
        {
            return SendTrackedInteractionAsync("use", id => _platform.UseItemAsync(id, definitionId));
        }

        // --- weapon enhancement ---

        private async Task PlatformForgeAsync()
        {
            // The flag is raised before the request and cleared in finally, so it drops whether
            // the forge succeeds, fails or throws.
            _enhanceInFlight = true;
            try
            {
                // Wood balance, next cost and next chance are taken from the outcome on both
                // success and failure.
                var outcome = await _api.PlatformForgeAsync(_equippedInstanceId);
                _woodTotal = outcome.woodRemaining;
                _nextEnhanceCost = outcome.nextCostWood;
                _nextEnhanceChance = outcome.nextChancePercent;
                if (outcome.succeeded)
                {
                    // The old tier suffix is cut at the last space-plus before the new tier is
                    // appended. For example, a label ending in +3 keeps only its base name and
                    // then gets the outcome's display tier. A label with no such suffix is kept
                    // whole.
                    var baseLabel = _weaponLabel.Contains(" +")
                        ? _weaponLabel.Substring(0, _weaponLabel.LastIndexOf(" +"))
                        : _weaponLabel;
                    _weaponLabel = baseLabel + " " + outcome.displayTier;
                    _status = $"enhancement SUCCESS — now {outcome.displayTier} (-{outcome.woodCost} wood)";
                }
                else
                {
                    _status = $"enhancement failed — weapon kept, {outcome.woodCost} wood lost";
                }
            }
            catch (Net.GameApiException ex)
            {
                // Only GameApiException is handled here; it becomes a status line naming the
                // rejection.
                _status = $"enhance rejected: {Short(PlayerText(ex))}";
            }
            finally
            {
                _enhanceInFlight = false;
            }
        }

        private async Task RefreshPlatformItemsAsync(int generation = 0)
        {
            try
            {
                var inventory = await _api.GetPlatformItemsAsync();
                // A generation of zero skips the staleness check. Any other value drops the result
                // if that connection went offline while the request was in flight.
                if (generation > 0 && !_worldLifecycle.IsOnline(generation))
                {
                    return;
                }
                _woodTotal = inventory.woodBalance;
                _crowns = inventory.crowns;
                // Weight is optional in the payload; when it is absent, the last known carried and
                // capacity grams are kept.
                if (inventory.weight != null)
                {
                    _carriedGrams = inventory.weight.carriedGrams;
                    _capacityGrams = inventory.weight.capacityGrams;
                }
                // If several items report the weapon slot, the last one wins. If none do, the
                // weapon fields go back to their initial values: unarmed, nothing to enhance.
                _weaponLabel = "unarmed";
                _equippedInstanceId = null;
                _equippedDefinitionId = null;
                _nextEnhanceCost = 0;
                _nextEnhanceChance = 0;
                foreach (var item in inventory.items ?? Array.Empty<Net.PlatformItemDto>())
                {
                    if (item.equippedSlot != "weapon") continue;
                    _weaponLabel = ContentItemName(item.definitionId) + " " + item.displayTier;
                    _equippedInstanceId = item.itemInstanceId;
                    _equippedDefinitionId = item.definitionId;
                    _nextEnhanceCost = item.nextEnhanceCostWood;
                    _nextEnhanceChance = item.nextEnhanceChancePercent;
                }

                // Listeners are told only after all fields are updated, including when the weapon
                // was reset to unarmed.
                InventoryChanged?.Invoke();
            }
            catch (Net.GameApiException ex)
            {
                // Only GameApiException is caught, and the previous inventory values stay in
                // place.
                Debug.LogWarning($"[platform] items listing unavailable: {ex.Message}");
            }
        }

        private static string PrettyDefinition(string definitionId)
        {
            // A null or empty id reads as the word weapon; otherwise underscores become spaces,
            // e.g. iron_sword becomes iron sword.
            if (string.IsNullOrEmpty(definitionId))
            {
                return "weapon";
            }
            return definitionId.Replace('_', ' ');
        }

        private void ApplyCharacterXp(Net.PlatformCharacterXpDto xp)
        {
            // A null payload, or one with no milestone ceiling, is ignored, so the curve and
            // totals kept from earlier stay intact.
            if (xp == null || xp.maxMilestone <= 0) return;
            _xpTotal = xp.totalXp;
            _xpMilestone = xp.milestone;
            _xpIntoMilestone = xp.xpIntoMilestone;
            _xpForNextMilestone = xp.xpForNextMilestone;
            // The curve parameters are stored so ApplyXpGain can recompute milestones locally
            // between server payloads.
            _xpCurveBaseXp = xp.curveBaseXp;
            _xpCurveGrowth = xp.curveGrowth;
            _xpMaxMilestone = xp.maxMilestone;
        }

        private void ApplyXpGain(long gained)
        {
            // Zero or negative gains leave the state untouched.
            if (gained <= 0) return;
            _xpTotal += gained;
            // The search starts at the current milestone, with one as the floor, and only moves
            // upward, so a gain never lowers the milestone.
            var m = _xpMilestone > 0 ? _xpMilestone : 1;
            while (m < _xpMaxMilestone && TotalXpForMilestone(m + 1) <= _xpTotal) m++;
            // Worked example with base 100 and growth 1.5: milestone 2 starts at 100 XP and
            // milestone 3 at ceil(100 × 2^1.5) = 283. A total of 250 from milestone 1 climbs to 2,
            // stops before 3, and leaves 150 into the milestone with 183 needed for the next.
            var floorOfCurrent = TotalXpForMilestone(m);
            _xpMilestone = m;
            _xpIntoMilestone = _xpTotal - floorOfCurrent;
            // At the maximum milestone nothing further is needed, so the next requirement is zero.
            _xpForNextMilestone = m >= _xpMaxMilestone ? 0 : TotalXpForMilestone(m + 1) - floorOfCurrent;

            long TotalXpForMilestone(int milestone)
            {
                // Milestone one starts at zero XP; each higher milestone needs base × (milestone −
                // 1)^growth, rounded up.
                if (milestone <= 1) return 0;
                return (long)Math.Ceiling(_xpCurveBaseXp * Math.Pow(milestone - 1, _xpCurveGrowth));
            }
        }

        private void DrainPlatformEvents()
        {
            // Platform-world events (presence, snapshots, interaction results) ride the same
            // receive path; apply the snapshots that refresh the shared markers.
            while (_pendingSnapshots.TryDequeue(out var snapshot))
            {
                // Each queued frame carries the generation of the connection that received it;
                // frames from a connection that is no longer online are discarded.
                if (_worldLifecycle.IsOnline(snapshot.Generation))
                {
                    ApplyPlatformSnapshot(snapshot.Snapshot);
                }
            }
            while (_pendingObjectSyncs.TryDequeue(out var sync))
            {
                if (_worldLifecycle.IsOnline(sync.Generation))
                {
                    ApplyObjectSync(sync.Sync);
                }
            }
            while (_pendingWorldEvents.TryDequeue(out var worldEvent))
            {
                if (_worldLifecycle.IsOnline(worldEvent.Generation))
                {
                    ApplyWorldEvent(worldEvent.Event);
                }
            }
            DrainChatMessages();
            DrainMailMessages();
            DrainPresenceChanges();
            while (_pendingResults.TryDequeue(out var pending))
            {
                // A stale result is skipped without removing the label, count or waiter stored
                // under its id.
                if (!_worldLifecycle.IsOnline(pending.Generation))
                {
                    continue;
                }
                var result = pending.Result;
                // Each live result removes its label, collect count and waiter by interaction id,
                // whether or not a waiter exists.
                _interactionLabels.Remove(result.InteractionId, out var label);
                _pendingCollects.Remove(result.InteractionId, out var expectedUnits);
                if (_interactionWaiters.Remove(result.InteractionId, out var waiter))
                {
                    // An accepted result resolves the waiter with an empty message. A refusal uses
                    // the error message, then the error code, then the word refused.
                    waiter.TrySetResult((result.Accepted, result.Accepted ? "" : (result.Error?.Message ?? result.Error?.Code ?? "refused")));
                }
                if (!result.Accepted)
                {
                    var refusal = result.Error?.Message ?? result.Error?.Code ?? "refused";
                    // A refusal with a retry time names when the action opens again.
                    if (result.RetryAtUnixMs > 0)
                    {
                        // The countdown uses the server clock, matching the server's retry stamp;
                        // e.g. a retry 125,000 ms away appends try again in 2m 5s.
                        var remainingMs = result.RetryAtUnixMs - Net.ServerClock.NowUnixMs;
                        if (remainingMs > 0)
                        {
                            refusal += $" (try again in {FormatCountdown(remainingMs)})";
                        }
                    }
                    // When no label was registered under the id, the text falls back to do that.
                    _status = $"could not {label ?? "do that"}: {refusal}";
                }
                else if (expectedUnits > 0)
                {
                    // An accepted collect reports the recorded unit count.
                    _status = $"collected {expectedUnits} from your worker";
                }
            }
            while (_pendingMoveErrors.TryDequeue(out var moveError))
            {
                if (_worldLifecycle.IsOnline(moveError.Generation))
                {
                    // A move error from the live connection replaces the status with its message,
                    // or with the default text.
                    _status = moveError.Error?.Message ?? "That route is blocked.";
                }
            }
            while (_pendingCloses.TryDequeue(out var close))
            {
                if (!_worldLifecycle.IsOnline(close.Generation)) continue; // stale generation
                // Marking the generation offline first makes every later frame from this
                // connection fail the generation check, including results still queued.
                _worldLifecycle.MarkOffline(close.Generation);
                _ready = false;
                FailAllTrackedInteractions("disconnected");
                // A silent reconnect keeps the world on screen and retries at once. Otherwise a
                // loading screen covers the world and the first retry waits two seconds.
                if (SilentReconnectActive)
                {
                    _status = "Reconnecting…";
                    StartReconnect(true);
                }
                else
                {
                    _ui.ShowLoading("Connection lost — reconnecting…");
                    SetBootStatus($"connection lost ({Short(close.Reason ?? "closed")}) — reconnecting…", false);
                    StartReconnect();
                }
            }

            // Re-read the inventory (including its weight) on a cadence while online.
            if (_ready && Time.unscaledTime >= _platformItemsRefreshAt)
            {
                // Scheduled on unscaled time every 15 seconds. The current generation is passed
                // along, so a late reply from a dropped connection is discarded.
                _platformItemsRefreshAt = Time.unscaledTime + 15f;
                _ = RefreshPlatformItemsAsync(_worldLifecycle.CurrentGeneration);
            }

            // Pick up new content versions while the realm is open.
            if (_ready && _contentCatalog != null && Time.unscaledTime >= _contentPollAt)
            {
                // Content polling runs on its own ContentPollSeconds timer and is skipped when no
                // catalog is loaded.
                _contentPollAt = Time.unscaledTime + ContentPollSeconds;
                _ = PollContentAsync(_worldLifecycle.CurrentGeneration);
            }
        }

        /// <summary>Poll the bundle version; on change, the catalog refreshes itself and the
        /// player's items are re-read (e.g. the next enhancement risk).</summary>
        private async Task PollContentAsync(int generation)
        {
            try
            {
                // Nothing else happens when the version is unchanged. The generation is rechecked
                // after each await because the connection may close while waiting.
                var changed = await _contentCatalog.RefreshIfChangedAsync();
                if (!changed) return;
                if (!_worldLifecycle.IsOnline(generation)) return;
                await RefreshPlatformItemsAsync(generation);
                if (!_worldLifecycle.IsOnline(generation)) return;
                _status = $"content updated to v{_contentCatalog.Version}";
            }
            catch (Exception ex)
            {
                if (!_worldLifecycle.IsOnline(generation))
                {
                    return;
                }
                // Failures from a connection that has since gone offline are dropped silently;
                // others are only logged.
                Debug.LogWarning($"[content] poll failed: {Short(ex.Message)}");
            }
        }

        private void StartReconnect(bool immediate = false)
        {
            // No reconnect starts while already connected or while the lifecycle forbids
            // connecting.
            if (_ready || !_worldLifecycle.CanConnect)
            {
                return;
            }
            var token = _worldLifecycle.ActiveToken;
            // A still-running attempt for the same lifecycle token is not duplicated; a different
            // token starts a fresh loop.
            if (_reconnectTask is { IsCompleted: false } && _reconnectToken == token)
            {
                return;
            }
            _reconnectToken = token;
            _reconnectTask = ReconnectAsync(immediate, token);
        }

        private async Task ReconnectAsync(bool immediate, CancellationToken cancellationToken)
        {
            // Only cancellation of this attempt's own token is swallowed; any other exception
            // faults the stored reconnect task.
            try
            {
                // Reconnect immediately once if asked, then slow down so a real outage
                // is not a hammering loop.
                var delay = immediate ? 0f : 2f;
                while (!_ready && _worldLifecycle.CanConnect)
                {
                    if (delay > 0)
                    {
                        // Cancelling the token ends the wait with an OperationCanceledException,
                        // which is caught at the end of the method.
                        await Task.Delay(TimeSpan.FromSeconds(delay), cancellationToken);
                    }
                    cancellationToken.ThrowIfCancellationRequested();
                    // Unity's equality treats a destroyed component as null, so the loop stops
                    // once the controller is destroyed or play mode ends.
                    if (this == null || !Application.isPlaying)
                    {
                        return;
                    }
                    SetBootStatus("Reconnecting…", false);
                    var result = await EnterPlatformWorldAsync();
                    // Connected, Refused and Cancelled end the loop; every other result is retried
                    // after the next delay.
                    if (result is WorldEntryResult.Connected or WorldEntryResult.Refused or WorldEntryResult.Cancelled)
                    {
                        return;
                    }
                    if (result == WorldEntryResult.RetryableFailure)
                    {
                        SetBootStatus("Reconnect failed — retrying…", true);
                    }
                    // Delays grow 2, 4, 8, then cap at 15 seconds. An immediate start tries once
                    // with no delay and then follows the same sequence.
                    delay = delay <= 0 ? 2f : Mathf.Min(delay * 2f, 15f);
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested) { }
        }

        private void ResumePlatformWorld()
        {
            // Nothing happens unless the lifecycle reports that it actually resumed.
            if (!_worldLifecycle.Resume())
            {
                return;
            }
            // Without an authenticated API or an active component there is nothing to reconnect
            // with.
            if (_api == null || !_api.IsAuthenticated || !isActiveAndEnabled)
            {
                return;
            }
            _ui?.ShowLoading("Returning to the realm…");
            // While a relocation is in flight, the reconnect is deferred by setting a pending flag
            // instead of starting now.
            if (_relocationInFlight)
            {
                _resumeReconnectPending = true;
                return;
            }
            StartReconnect(immediate: true);
        }

        private void ShutdownPlatformWorld()
        {
            // The lifecycle is shut down first; then the connection is disposed, waiters are
            // failed and the six frame queues are emptied, so nothing received before shutdown is
            // applied afterward.
            _worldLifecycle.Shutdown();
            _ready = false;
            _platform?.Dispose();
            _platform = null;
            FailAllTrackedInteractions("application shutting down");
            ClearPendingPlatformFrames();
        }

        private void ClearPendingPlatformFrames()
        {
            // Each queued frame is discarded without being applied; the chat, mail and presence
            // queues are not touched here.
            while (_pendingSnapshots.TryDequeue(out _)) { }
            while (_pendingObjectSyncs.TryDequeue(out _)) { }
            while (_pendingWorldEvents.TryDequeue(out _)) { }
            while (_pendingResults.TryDequeue(out _)) { }
            while (_pendingMoveErrors.TryDequeue(out _)) { }
            while (_pendingCloses.TryDequeue(out _)) { }
        }
    }
}
