using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;
using WalkingSkeleton.Inventory;
using WalkingSkeleton.Net;

namespace WalkingSkeleton.UiToolkit
{
    // The player inventory panel: a live view over the player's platform item listing, composed by
    // InventoryComposer into grouped category sections. A pinned header holds the weight bar, the
    // currency header, a search box and category chips; the scrolling list holds the grouped rows,
    // each with its actions (equip, unequip, drop, use, deploy, enhance).
    //
    // Inventory changes refetch the listing while the menu is open and no action is running. While
    // the search box has focus, a change only marks the listing dirty, and it is refetched once on
    // focus loss.
    internal sealed class ItemsPanel
    {
        const long SearchDebounceMs = 250;

        readonly WalkingSkeletonController _controller;
        readonly GameApiClient _api;
        readonly MenuScreen _menu;
        readonly InventoryFilter _filter = new InventoryFilter();
        readonly HashSet<string> _expanded = new HashSet<string>();
        readonly List<(Button Button, InventoryCategory? Category)> _chips =
            new List<(Button Button, InventoryCategory? Category)>();

        VisualElement _content;
        InventoryInput _input;
        InventoryView _view;
        int _buildVersion;
        TextField _search;
        IVisualElementScheduledItem _searchDebounce;
        string _pendingSearch = "";
        bool _searchFocused;
        bool _dirtyWhileSearching;
        bool _actionInFlight;

        public ItemsPanel(WalkingSkeletonController controller, GameApiClient api, MenuScreen menu)
        {
            _controller = controller;
            _api = api;
            _menu = menu;
        }

        public Task BuildAsync(VisualElement content)
        {
            _content = content;
            return RefreshAsync(initial: true);
        }

        // Fetches the player's own platform inventory and renders it. A fetch that has been
        // superseded by a newer one, or whose panel was left, is discarded.
        async Task RefreshAsync(bool initial)
        {
            // Each fetch takes a new version number. An awaited result is applied only if no later
            // fetch or build has started since, so a slow response can never overwrite a newer
            // one.
            int version = ++_buildVersion;
            if (initial)
            {
                // Only the first build clears the pinned header and shows the loading note. Later
                // refreshes keep the old list on screen until the new one is ready.
                _menu.PanelPinned.Clear();
                ResetContent();
                _content.Add(Note("Loading your inventory…", "cf-inv-loading"));
            }
            PlatformItemsResponse listing;
            try
            {
                listing = await _api.GetPlatformItemsAsync();
            }
            catch (Exception ex)
            {
                // A failure from a superseded fetch, or one for a panel that was left, is dropped
                // silently, so it cannot replace a newer list or another panel with the error view.
                if (version != _buildVersion || _content.panel == null) return;
                RenderLoadFailure(ex);
                return;
            }
            // A result for a panel that was left is dropped too: the pinned header belongs to
            // whichever panel is open now.
            if (version != _buildVersion || _content.panel == null) return;
            // _input is kept so that filter edits can recompose without another fetch.
            _input = MapListing(listing);
            _view = InventoryComposer.Compose(_input, _filter);
            RenderPinned();
            // On the first build the list starts at the top. Refetches put back the previous
            // scroll position.
            RenderScroll(restoreOffset: !initial);
        }

        // A live change to the player's inventory: refetch while the menu is open and idle; while
        // the search box has focus, mark the listing dirty instead.
        void OnInventoryChanged()
        {
            // While an action runs, change notifications are ignored, because each action
            // refetches itself once it finishes.
            if (!_menu.IsOpen || _actionInFlight) return;
            if (_searchFocused)
            {
                _dirtyWhileSearching = true;
                return;
            }
            // This is fire and forget. The version check in RefreshAsync settles overlapping
            // refreshes.
            _ = RefreshAsync(initial: false);
        }

        void ResetContent()
        {
            // Every render rebuilds the content from scratch. The guard element below ties the
            // inventory subscription to the content's time on the panel.
            _content.Clear();
            var guard = new VisualElement { pickingMode = PickingMode.Ignore };
            // When the content leaves the panel, for example when the menu swaps panels, the guard
            // detaches with it and unsubscribes this handler.
            guard.RegisterCallback<DetachFromPanelEvent>(_ => _controller.InventoryChanged -= OnInventoryChanged);
            _content.Add(guard);
            // ResetContent runs on every render. Removing the handler before adding it keeps
            // exactly one subscription, so a single change never triggers duplicate refetches.
            _controller.InventoryChanged -= OnInventoryChanged;
            _controller.InventoryChanged += OnInventoryChanged;
        }

        // --- pinned header: weight, currencies, search, category chips ---

        void RenderPinned()
        {
            var pinned = _menu.PanelPinned;
            pinned.Clear();
            // The chip list is rebuilt together with the header. Stale buttons from an earlier
            // header must not stay in it.
            _chips.Clear();
            var header = new VisualElement { pickingMode = PickingMode.Ignore };
            header.AddToClassList("cf-inv-pinned");
            header.Add(WeightBar.Build(_view.Weight));
            header.Add(CurrencyHeader.Build(_view.Currencies, RequestCurrencyDrop));

            _search = PanelUi.Input();
            _search.AddToClassList("cf-inv-search");
            _search.textEdition.placeholder = "Search items…";
            _search.textEdition.hidePlaceholderOnFocus = true;
            // After a refetch the new field shows the current filter text. Setting it without
            // notify keeps this from scheduling another search.
            _search.SetValueWithoutNotify(_filter.SearchText ?? "");
            _search.RegisterValueChangedCallback(evt =>
            {
                _pendingSearch = evt.newValue;
                // Each keystroke cancels the pending apply and schedules a new one 250 ms later.
                // Only a pause in typing runs ApplySearch.
                _searchDebounce?.Pause();
                _searchDebounce = _search.schedule.Execute(ApplySearch);
                _searchDebounce.StartingIn(SearchDebounceMs);
            });
            _search.RegisterCallback<FocusInEvent>(_ => _searchFocused = true);
            _search.RegisterCallback<FocusOutEvent>(e =>
            {
                _searchFocused = false;
                // A refetch is due only if a change arrived while the field had focus. The flag is
                // cleared first, so one change gives one refetch.
                if (!_dirtyWhileSearching) return;
                _dirtyWhileSearching = false;
                _ = RefreshAsync(initial: false);
            });
            header.Add(_search);

            var chips = new VisualElement { pickingMode = PickingMode.Ignore };
            chips.AddToClassList("cf-inv-chips");
            AddChip(chips, "All", null);
            AddChip(chips, "Weapons", InventoryCategory.Weapons);
            AddChip(chips, "Armor", InventoryCategory.Armor);
            AddChip(chips, "Consumables", InventoryCategory.Consumables);
            AddChip(chips, "Deployables", InventoryCategory.Deployables);
            AddChip(chips, "Materials", InventoryCategory.Materials);
            AddChip(chips, "Currencies", InventoryCategory.Currencies);
            header.Add(chips);
            pinned.Add(header);
        }

        void AddChip(VisualElement parent, string label, InventoryCategory? category)
        {
            var chip = new Button(() => SelectCategory(category)) { text = label };
            chip.AddToClassList("cf-chip");
            chip.AddToClassList("cf-font-body-bold");
            // The "All" chip has a null category, so it is active when no category filter is set
            // (null == null).
            if (_filter.Category == category) chip.AddToClassList("cf-chip--active");
            _chips.Add((chip, category));
            parent.Add(chip);
        }

        // Switches the category filter, marks the matching chip active and recomposes the list.
        void SelectCategory(InventoryCategory? category)
        {
            // Choosing the chip that is already active does nothing, so the scroll position is not
            // reset.
            if (_filter.Category == category) return;
            _filter.Category = category;
            foreach (var (chip, cat) in _chips)
                chip.EnableInClassList("cf-chip--active", cat == category);
            RecomposeScroll();
        }

        // The search field's debounced apply, taking the latest text at apply time so a typed
        // burst filters once rather than per keystroke.
        void ApplySearch()
        {
            var text = _pendingSearch ?? "";
            // Null and "" count as the same filter. Text that has not changed does not recompose
            // or reset the scroll.
            if ((_filter.SearchText ?? "") == text) return;
            _filter.SearchText = text;
            RecomposeScroll();
        }

        // A filter edit recomposes the already-fetched payload (a no-op before the first load)
        // and puts the list back at the top; the pinned weight/currency header never scrolls.
        void RecomposeScroll()
        {
            // Before the first successful load there is no input to filter.
            if (_input == null) return;
            _view = InventoryComposer.Compose(_input, _filter);
            RenderScroll(restoreOffset: false);
            // Setting the offset directly resets the list to the top after a filter change.
            if (_menu.PanelScroll != null) _menu.PanelScroll.scrollOffset = Vector2.zero;
        }

        // --- the grouped, filtered list and its per-row actions ---

        void RenderScroll(bool restoreOffset)
        {
            var scroll = _menu.PanelScroll;
            // The offset is read before ResetContent clears the content. After clearing, the
            // scroll view would report a clamped offset.
            var offset = scroll?.scrollOffset ?? Vector2.zero;
            ResetContent();
            // An empty inventory and a filter with no matches get different notes. TotalEntries is
            // checked first.
            if (_view.TotalEntries == 0)
            {
                _content.Add(Note("Your inventory is empty.", "cf-inv-empty"));
                return;
            }
            if (_view.VisibleEntries == 0)
            {
                _content.Add(Note("No items match.", "cf-inv-nomatch"));
                return;
            }
            foreach (var section in _view.Sections)
            {
                var heading = new Label(section.Title.ToUpperInvariant()) { pickingMode = PickingMode.Ignore };
                heading.AddToClassList("cf-inv-section-title");
                heading.AddToClassList("cf-font-display");
                _content.Add(heading);
                foreach (var entry in section.Entries)
                {
                    _content.Add(InventoryRow.Build(
                        entry,
                        _expanded.Contains(entry.Id),
                        () => ToggleExpanded(entry.Id),
                        HandleActionAsync,
                        _controller.ItemSpriteFor));
                }
            }
            // Only restoring renders (refetch, row expand) set the offset. Filter renders leave
            // the list at the top.
            if (restoreOffset && scroll != null)
            {
                // The content grew back after a fetch; restore the position once, next frame
                // (the scroll view needs its layout first).
                _content.schedule.Execute(() => scroll.scrollOffset = offset).ExecuteLater(0);
            }
        }

        void ToggleExpanded(string id)
        {
            // HashSet.Add returns false when the id is already present, so a second toggle
            // collapses the row.
            if (!_expanded.Add(id)) _expanded.Remove(id);
            // Expanding re-renders the whole list but keeps the reader's place.
            RenderScroll(restoreOffset: true);
        }

        // One row action. Drop, Use and Deploy take their own paths; equip, unequip and enhance
        // run here and then re-read the equipment and the listing.
        async Task HandleActionAsync(EntryActions action, InventoryEntry entry)
        {
            // Drop and Use manage _actionInFlight in their own paths. Drop may first wait on a
            // dialog.
            if (action == EntryActions.Drop) { RequestDrop(entry); return; }
            if (action == EntryActions.Use) { await UseAsync(entry); return; }
            // Deploy closes the menu and hands the placement to the controller.
            if (action == EntryActions.Deploy)
            {
                // The menu closes before placement starts, so placement input does not go to the
                // menu.
                _menu.Close();
                _controller.BeginDeployPlacement(entry.ItemInstanceId, entry.Name);
                return;
            }
            // This is set before the first await. Inventory-change notifications raised by this
            // action are ignored until the refetch at the end.
            _actionInFlight = true;
            try
            {
                switch (action)
                {
                    case EntryActions.Equip:
                        await _api.EquipAsync(entry.EquipSlot, entry.ItemInstanceId);
                        _controller.SetStatus("equipped " + entry.Name);
                        break;
                    case EntryActions.Unequip:
                        await _api.UnequipAsync(entry.EquipSlot);
                        _controller.SetStatus("unequipped " + entry.Name);
                        break;
                    case EntryActions.Enhance:
                        _controller.RequestEnhance();
                        // A fixed 400 ms pause before equipment and the listing are re-read.
                        await Task.Delay(400);
                        break;
                }
                // Equipment is refreshed before the listing, so the listing fetch follows the
                // updated equipment.
                await _controller.RefreshEquipmentAsync();
                await RefreshAsync(initial: false);
            }
            catch (GameApiException ex)
            {
                // Only GameApiException is caught here. Other exceptions leave through the
                // finally, which still clears the flag.
                _menu.SetStatus(PanelUi.Short(ex.PlayerMessage ?? ex.Message));
            }
            finally { _actionInFlight = false; }
        }

        void RequestDrop(InventoryEntry entry)
        {
            if (entry.Kind == EntryKind.Gear)
            {
                if (entry.NeedsDropConfirm)
                    ConfirmDialog.Show(_menu.Dialogs, "Drop " + entry.Name + "?",
                        "Other players may be able to pick it up.", "Drop", danger: true,
                        onConfirm: () => CommitDropAsync("dropped " + entry.Name,
                            () => _controller.PlatformDropItemAsync(entry.ItemInstanceId)));
                else
                    CommitDropAsync("dropped " + entry.Name,
                        () => _controller.PlatformDropItemAsync(entry.ItemInstanceId));
                return;
            }

            // With a quantity of 1 the amount prompt is skipped.
            if (entry.Quantity > 1)
                QuantityDialog.Show(_menu.Dialogs, "Drop " + entry.Name, entry.Quantity,
                    quantity => ConfirmStackDrop(entry, quantity));
            else
                ConfirmStackDrop(entry, 1);
        }

        // Drops of 10 or more, or of entries that need it, ask for confirmation first.
        void ConfirmStackDrop(InventoryEntry entry, long quantity)
        {
            // The status is built once and reused for both the confirmed and the direct path. A
            // quantity of 1 leaves the number out.
            var status = quantity > 1
                ? $"dropped {quantity} {entry.Name}" : "dropped " + entry.Name;
            // Example: dropping 9 arrows commits at once, dropping 10 asks first. NeedsDropConfirm
            // asks at any quantity.
            if (quantity >= InventoryComposer.LargeDropQuantity || entry.NeedsDropConfirm)
                ConfirmDialog.Show(_menu.Dialogs, $"Drop {quantity} {entry.Name}?",
                    "Other players may be able to pick it up.", "Drop", danger: true,
                    onConfirm: () => CommitDropAsync(status,
                        () => _controller.PlatformDropStackAsync(entry.DefinitionId, quantity)));
            else
                CommitDropAsync(status, () => _controller.PlatformDropStackAsync(entry.DefinitionId, quantity));
        }

        // Currency drops ask for an amount, and from 1000 up ask for confirmation before the
        // drop commits through the shared drop path.
        void RequestCurrencyDrop(CurrencyView wallet)
        {
            // An empty or negative wallet opens no dialog.
            if (wallet.Balance <= 0) return;
            QuantityDialog.Show(_menu.Dialogs, "Drop " + wallet.DisplayName, wallet.Balance,
                quantity =>
                {
                    // Invariant grouping gives the same text in every locale, for example 12345 ->
                    // "12,345".
                    var amount = quantity.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
                    // Amounts from 1000 up ask for confirmation. 999 commits directly.
                    if (quantity >= InventoryComposer.LargeCrownDrop)
                        ConfirmDialog.Show(_menu.Dialogs, "Drop " + amount + " " + wallet.DisplayName + "?",
                            "Other players may be able to collect them.", "Drop", danger: true,
                            onConfirm: () => CommitDropAsync("dropped " + amount + " " + wallet.DisplayName,
                                () => _controller.PlatformDropCurrencyAsync(wallet.Currency, quantity)));
                    else
                        CommitDropAsync("dropped " + amount + " " + wallet.DisplayName,
                            () => _controller.PlatformDropCurrencyAsync(wallet.Currency, quantity));
                });
        }

        async Task CommitDropAsync(string successStatus, Func<Task<(bool Ok, string Error)>> drop)
        {
            // CommitDropAsync is the shared drop path. It follows the same in-flight rule as the
            // other actions.
            _actionInFlight = true;
            try
            {
                var (ok, error) = await drop();
                if (!ok)
                {
                    // A refusal with no message still gets a readable status.
                    _menu.SetStatus(PanelUi.Short(string.IsNullOrEmpty(error) ? "The realm refused." : error));
                    return;
                }
                // The success status is set only after the drop reports ok.
                _controller.SetStatus(successStatus);
                await _controller.RefreshEquipmentAsync();
                await RefreshAsync(initial: false);
            }
            finally { _actionInFlight = false; }
        }

        async Task UseAsync(InventoryEntry entry)
        {
            _actionInFlight = true;
            try
            {
                var (ok, error) = await _controller.PlatformUseAsync(entry.DefinitionId);
                if (!ok)
                {
                    _menu.SetStatus(PanelUi.Short(string.IsNullOrEmpty(error) ? "The realm refused." : error));
                    return;
                }
                // A consumed item can change equipment state, so equipment is re-read before the
                // listing.
                await _controller.RefreshEquipmentAsync();
                await RefreshAsync(initial: false);
            }
            finally { _actionInFlight = false; }
        }

        void RenderLoadFailure(Exception ex)
        {
            // PlayerMessage exists only on GameApiException. Other exceptions show their raw
            // message, cut to the status length.
            _menu.SetStatus(PanelUi.Short((ex as GameApiException)?.PlayerMessage ?? ex.Message));
            ResetContent();
            _content.Add(Note("Couldn't load your inventory.", "cf-inv-empty"));
            var actions = PanelUi.Actions();
            // Retry passes initial: false, so the pinned header is not cleared before the new
            // fetch.
            actions.Add(PanelUi.RowButton("Retry", gold: true, () => _ = RefreshAsync(initial: false)));
            _content.Add(actions);
        }

        static Label Note(string text, string className)
        {
            var label = new Label(text) { pickingMode = PickingMode.Ignore };
            label.AddToClassList(className);
            label.AddToClassList("cf-font-body");
            return label;
        }

        // The listing becomes plain composer input: wallets, stacks and gear, with stacks and gear
        // enriched by the content definition the controller holds. An unknown definition leaves
        // the line's facts null.
        InventoryInput MapListing(PlatformItemsResponse listing)
        {
            // A missing weight block gives 0 carried and 0 capacity instead of failing the whole
            // mapping.
            var input = new InventoryInput
            {
                CarriedGrams = listing.weight?.carriedGrams ?? 0,
                CapacityGrams = listing.weight?.capacityGrams ?? 0
            };
            // Missing wallets, stacks or items arrays count as empty lists.
            foreach (var wallet in listing.wallets ?? Array.Empty<PlatformWalletDto>())
                input.Wallets.Add(new WalletInput
                {
                    Currency = wallet.currency,
                    DisplayName = wallet.displayName,
                    Balance = wallet.balance,
                    Droppable = wallet.droppable
                });
            foreach (var stack in listing.stacks ?? Array.Empty<PlatformStackDto>())
                input.Stacks.Add(new StackInput
                {
                    DefinitionId = stack.definitionId,
                    DisplayName = stack.displayName,
                    Quantity = stack.quantity,
                    WeightGrams = stack.weightGrams,
                    TotalWeightGrams = stack.totalWeightGrams,
                    Droppable = stack.droppable,
                    Facts = MapFacts(_controller.ContentItemDetail(stack.definitionId))
                });
            foreach (var item in listing.items ?? Array.Empty<PlatformItemDto>())
                input.Items.Add(new GearInput
                {
                    ItemInstanceId = item.itemInstanceId,
                    DefinitionId = item.definitionId,
                    DisplayTier = item.displayTier,
                    EquippedSlot = item.equippedSlot,
                    EquipSlot = item.equipSlot,
                    EnhancementStep = item.enhancementStep,
                    NextEnhanceCostWood = item.nextEnhanceCostWood,
                    NextEnhanceChancePercent = item.nextEnhanceChancePercent,
                    Droppable = item.droppable,
                    Facts = MapFacts(_controller.ContentItemDetail(item.definitionId))
                });
            return input;
        }

        static ItemFacts MapFacts(ContentItemDefinitionDto detail)
        {
            // A definition the controller does not know gives null facts. The composer gets the
            // line without content details.
            if (detail == null) return null;
            return new ItemFacts
            {
                DisplayName = detail.displayName,
                Description = detail.description,
                Category = detail.category,
                Rarity = detail.rarity,
                EquipSlot = detail.equipSlot,
                ArtHash = detail.artHash,
                ConsumableEffect = detail.consumableEffect,
                WeightGrams = detail.weightGrams,
                StackLimit = detail.stackLimit,
                EffectMagnitude = detail.effectMagnitude,
                BasePower = detail.basePower,
                DamageType = detail.damageType,
                RequiredLevel = detail.requiredLevel
            };
        }
    }
}
