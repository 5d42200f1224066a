/*
 * Turns wallet, stack and gear inputs plus carried and capacity weights into an InventoryView of
 * currency rows, a weight bar and category sections of cards. Compose builds the weight view and
 * copies each wallet into a currency row. It then turns every gear and stack input into an entry
 * through ComposeGear or ComposeStack and buckets it by the category mapped from its facts.
 * Finally it walks the buckets in the fixed CategoryOrder, drops categories the filter excludes,
 * sorts each bucket in place, applies the search text and emits only sections that still hold
 * entries. RarityRank, MapCategory and the quantity helpers are public statics that also work on
 * their own.
 */
using System;
using System.Collections.Generic;

namespace WalkingSkeleton.Inventory
{
    // ---------------------------------------------------------------
    // Inventory composer
    //
    // Pure view composition: item facts plus instance state -> the
    // card content the Inventory view renders (facts line, rarity,
    // tier, equipped state, category sections, search, counts).
    //
    // No Unity types, no IO: tests call the transform directly.
    // ---------------------------------------------------------------

    /// <summary>One wallet.</summary>
    public sealed class WalletInput
    {
        public string Currency;
        public string DisplayName;
        public long Balance;
        /// <summary>
        /// When false, Compose sets the currency row's Note to the premium note; when true the Note
        /// is an empty string.
        /// </summary>
        public bool Droppable;           // false -> premium note
    }

    /// <summary>One stackable entry.</summary>
    public sealed class StackInput
    {
        public string DefinitionId;
        public string DisplayName;       // used when facts carry no name
        public long Quantity;
        /// <summary>
        /// A value of 0 or less makes ComposeStack fall back to the facts' weight for the unit
        /// weight.
        /// </summary>
        public int WeightGrams;          // unit weight
        /// <summary>
        /// Copied to the entry as given; the composer never recomputes it from quantity times unit
        /// weight.
        /// </summary>
        public long TotalWeightGrams;
        public bool Droppable;
        /// <summary>
        /// With no facts the entry lands in Other, its rarity is "common", its facts line is just
        /// "common" and it gets no Use action.
        /// </summary>
        public ItemFacts Facts;          // nullable
    }

    /// <summary>One gear instance.</summary>
    public sealed class GearInput
    {
        public string ItemInstanceId;
        public string DefinitionId;
        public string DisplayTier;       // "Rusty Iron Sword"
        /// <summary>
        /// Any non-empty value marks the card equipped, which turns Equip into Unequip, allows
        /// Enhance, sorts it first and forces a drop confirm.
        /// </summary>
        public string EquippedSlot;      // null/empty = pack
        /// <summary>
        /// When neither this nor the facts' slot is set, the card gets neither Equip nor Unequip.
        /// </summary>
        public string EquipSlot;         // overrides the facts' equip slot when set
        public int EnhancementStep;
        /// <summary>
        /// Enhance is offered only when this is above zero and the gear is equipped.
        /// </summary>
        public int NextEnhanceCostWood;  // 0 = none
        public int NextEnhanceChancePercent;
        public bool Droppable;           // false = no Drop action
        public ItemFacts Facts;          // nullable
    }

    /// <summary>Reference facts for one item definition.</summary>
    public sealed class ItemFacts
    {
        public string DisplayName;
        public string Description;
        /// <summary>
        /// Matched case-insensitively by MapCategory; any other value, or null, maps to Other.
        /// </summary>
        public string Category;          // weapon | armor | consumable | deployable | material | currency
        /// <summary>
        /// Unknown values rank like common for sorting and drop confirm, but the string itself is
        /// shown unchanged.
        /// </summary>
        public string Rarity;            // common | uncommon | rare | epic | legendary
        public string EquipSlot;
        public string ArtHash;
        public string ConsumableEffect;  // set -> usable
        public int WeightGrams;
        public int StackLimit;
        public int EffectMagnitude;
        /// <summary>
        /// Formatted with "0.#" in the invariant culture, so 12.0 shows as "12" and 7.5 as "7.5".
        /// </summary>
        public double BasePower;         // 0 -> no power segment
        public string DamageType;
        public int RequiredLevel;        // 0 -> no level segment
    }

    /// <summary>Search text and optional category applied by Compose.</summary>
    public sealed class InventoryFilter
    {
        public string SearchText;
        /// <summary>
        /// Null shows every category; a value keeps only that one section.
        /// </summary>
        public InventoryCategory? Category;
    }

    // -- Output shapes (what the screen binds) --

    /// <summary>Unknown = no capacity known (bar vanishes).</summary>
    public enum WeightState { Normal, Near, Full, Unknown }

    /// <summary>Card action set the screen wires by object type.</summary>
    [Flags]
    public enum EntryActions
    {
        /// <summary>
        /// Values are powers of two so one card can carry several actions, e.g. Unequip | Enhance |
        /// Drop = 2 + 32 + 8 = 42.
        /// </summary>
        None = 0,
        Equip = 1,       // gear, pack
        Unequip = 2,     // gear, worn
        Use = 4,         // stack, consumable effect set
        Drop = 8,        // droppable
        Deploy = 16,     // deployables
        Enhance = 32     // gear, worn, cost > 0
    }

    public enum EntryKind { Gear, Stack }

    public sealed class InventoryView
    {
        public WeightView Weight;
        public List<CurrencyView> Currencies = new List<CurrencyView>();
        public List<CategorySection> Sections = new List<CategorySection>();
        /// <summary>
        /// Counts every gear and stack input, including those later hidden by the category or
        /// search filter.
        /// </summary>
        public int TotalEntries;         // unfiltered
        public int VisibleEntries;       // after search/category filters
    }

    public sealed class WeightView
    {
        public long CarriedGrams;
        public long CapacityGrams;
        /// <summary>
        /// Carried divided by capacity, capped at 1, e.g. 12000 of 10000 grams gives 1.0; it is 0
        /// when capacity is unknown.
        /// </summary>
        public double Fraction;          // clamped to 1
        public WeightState State;
    }

    public sealed class CurrencyView
    {
        public string Currency;
        public string DisplayName;
        public long Balance;
        public bool Droppable;
        public string Note;              // "Premium currency cannot be dropped."
    }

    public sealed class CategorySection
    {
        public InventoryCategory Category;
        public string Title;
        public List<InventoryEntry> Entries = new List<InventoryEntry>();
    }

    public sealed class InventoryEntry
    {
        public EntryKind Kind;
        /// <summary>
        /// Gear uses its instance id, stacks their definition id; it is the last sort tie-breaker.
        /// </summary>
        public string Id;                // DefinitionId (stack) | ItemInstanceId (gear)
        public string Name;
        public string Description;
        public string Rarity;            // empty -> "common"
        public string TierSuffix;        // gear: display tier
        public string FactsLine;         // "common · weapon · 9 power (blunt) · lv 10+"
        public bool Equipped;
        public long Quantity;
        public int UnitWeightGrams;
        public long TotalWeightGrams;
        public string ArtHash;
        public string DefinitionId;      // gear card carries it too
        public string ItemInstanceId;    // stack: ''
        public string EquipSlot;         // gear only
        public EntryActions Actions;
        public int EnhanceCostWood;      // gear only; 0 = none
        public int EnhanceChancePercent;
        /// <summary>
        /// Stacks set this from rarity alone because they are never equipped.
        /// </summary>
        public bool NeedsDropConfirm;    // rarity >= rare or equipped
    }

    public static class InventoryComposer
    {
        public const long LargeDropQuantity = 10;
        public const long LargeCrownDrop = 1000;

        /// <summary>Normal &lt; Near &lt; Full.</summary>
        private const double NearWeightFraction = 0.85;
        private const string PremiumNote = "Premium currency cannot be dropped.";

        /// <summary>
        /// Needs a non-null input; a null filter means no category or search filtering. Null
        /// wallet, gear or stack lists are treated as empty.
        /// </summary>
        public static InventoryView Compose(InventoryInput input, InventoryFilter filter)
        {
            InventoryView view = new InventoryView
            {
                Weight = ComposeWeight(input.CarriedGrams, input.CapacityGrams),
            };

            // Wallets: every currency the wallet knows, droppable or not
            // (non-droppable ones carry the premium note).
            if (input.Wallets != null)
                foreach (WalletInput w in input.Wallets)
                    view.Currencies.Add(new CurrencyView
                    {
                        Currency = w.Currency ?? "",
                        DisplayName = string.IsNullOrEmpty(w.DisplayName)
                            ? w.Currency : w.DisplayName,
                        Balance = w.Balance,
                        Droppable = w.Droppable,
                        Note = w.Droppable ? "" : PremiumNote
                    });

            Dictionary<InventoryCategory, List<InventoryEntry>> buckets =
                new Dictionary<InventoryCategory, List<InventoryEntry>>();
            // Incremented once per input before any filtering, so it can exceed VisibleEntries.
            int totalEntries = 0;
            foreach (GearInput g in input.Items ?? new List<GearInput>())
            {
                Bucket(buckets, ComposeGear(g));
                totalEntries++;
            }
            foreach (StackInput s in input.Stacks ?? new List<StackInput>())
            {
                Bucket(buckets, ComposeStack(s));
                totalEntries++;
            }
            view.TotalEntries = totalEntries;

            // Null filter or null text becomes an empty string; trimming makes a whitespace-only
            // search match everything.
            string search = ((filter != null ? filter.SearchText : null) ?? "").Trim();
            int visible = 0;
            foreach (InventoryCategory category in CategoryOrder)
            {
                List<InventoryEntry> bucket;
                // Categories with no inputs produce no section, not even an empty one.
                if (!buckets.TryGetValue(category, out bucket)) continue;
                if (filter != null && filter.Category.HasValue
                    && filter.Category.Value != category) continue;
                // Sorting happens before the search so the kept subset keeps the sorted order.
                bucket.Sort(CompareEntries);
                // Without search text the section reuses the bucket list itself rather than a
                // copy.
                List<InventoryEntry> kept = bucket;
                if (search.Length > 0)
                {
                    kept = new List<InventoryEntry>();
                    foreach (InventoryEntry entry in bucket)
                        if (Matches(entry, search)) kept.Add(entry);
                }
                // A section whose entries were all removed by the search is left out entirely.
                if (kept.Count == 0) continue;
                visible += kept.Count;
                view.Sections.Add(new CategorySection
                {
                    Category = category,
                    Title = category.ToString(),
                    Entries = kept
                });
            }
            view.VisibleEntries = visible;
            return view;
        }

        /// <summary>Category string -> section. Unknown ->
        /// Other (compose never fails on unknown server enums).</summary>
        public static InventoryCategory MapCategory(string category)
        {
            // Lower-cases first, so "Weapon" and "WEAPON" both map to Weapons; null becomes an
            // empty string and falls to Other.
            switch ((category ?? "").ToLowerInvariant())
            {
                case "weapon": return InventoryCategory.Weapons;
                case "armor": return InventoryCategory.Armor;
                case "consumable": return InventoryCategory.Consumables;
                case "deployable": return InventoryCategory.Deployables;
                case "material": return InventoryCategory.Materials;
                case "currency": return InventoryCategory.Currencies;
                default: return InventoryCategory.Other;
            }
        }

        /// <summary>Higher = rarer. Unknown -> 0 (common).</summary>
        public static int RarityRank(string rarity)
        {
            // Case-insensitive, so "Rare" ranks 2; null and unrecognised strings rank 0 like
            // common.
            switch ((rarity ?? "").ToLowerInvariant())
            {
                case "legendary": return 4;
                case "epic": return 3;
                case "rare": return 2;
                case "uncommon": return 1;
                default: return 0;
            }
        }

        /// <summary>Quantity picker value-compute: parses the field text,
        /// refuses anything outside 1..owned.</summary>
        public static bool TryParseQuantity(string text, long owned, out long quantity)
        {
            quantity = 0;
            if (string.IsNullOrWhiteSpace(text)) return false;
            long parsed;
            // NumberStyles.None rejects signs, decimals, thousands separators and inner spaces, so
            // "5" parses but "+5", "1,000" and "2.5" fail; Trim first allows surrounding spaces.
            if (!long.TryParse(text.Trim(),
                System.Globalization.NumberStyles.None,
                System.Globalization.CultureInfo.InvariantCulture, out parsed))
                return false;
            // With owned 3, "5" fails and "3" yields 3; when owned is 0 or less no text can pass.
            if (parsed < 1 || parsed > owned) return false;
            quantity = parsed;
            return true;
        }

        public static long Half(long owned)
        {
            // Integer division rounds down, e.g. 7 gives 3; 1 gives 0, which is raised to 1, and
            // so is 0 even when nothing is owned.
            long half = owned / 2;
            return half < 1 ? 1 : half;
        }

        private static void Bucket(Dictionary<InventoryCategory, List<InventoryEntry>> buckets,
            (InventoryCategory, InventoryEntry) composed)
        {
            List<InventoryEntry> bucket;
            // Creates the category's list on its first entry so later entries of that category
            // append to it.
            if (!buckets.TryGetValue(composed.Item1, out bucket))
                buckets[composed.Item1] = bucket = new List<InventoryEntry>();
            bucket.Add(composed.Item2);
        }

        private static (InventoryCategory, InventoryEntry) ComposeGear(
            GearInput gear)
        {
            ItemFacts facts = gear.Facts;
            InventoryCategory category = MapCategory(facts != null ? facts.Category : null);
            bool equipped = !string.IsNullOrEmpty(gear.EquippedSlot);
            string rarity = string.IsNullOrEmpty(facts != null ? facts.Rarity : null)
                ? "common" : facts.Rarity;
            // The instance's slot wins over the facts' slot; the chosen slot decides whether Equip
            // or Unequip is offered.
            string slot = !string.IsNullOrEmpty(gear.EquipSlot) ? gear.EquipSlot
                : facts != null ? facts.EquipSlot : null;

            EntryActions actions = EntryActions.None;
            // Example: a worn sword with a slot, enhance cost 40 wood and Droppable true ends with
            // Unequip | Enhance | Drop.
            if (!string.IsNullOrEmpty(slot))
                actions |= equipped ? EntryActions.Unequip : EntryActions.Equip;
            if (category == InventoryCategory.Deployables)
                actions |= EntryActions.Deploy;
            if (equipped && gear.NextEnhanceCostWood > 0)
                actions |= EntryActions.Enhance;
            if (gear.Droppable) actions |= EntryActions.Drop;
            // Placed after every other flag so it wipes any action already added.
            if (category == InventoryCategory.Currencies)
                // currency-category gear is inert: nothing to manage on it.
                actions = EntryActions.None;

            // Gear has no per-instance weight here, so unit and total weight both come from the
            // facts, or 0 without facts.
            int unit = facts != null ? facts.WeightGrams : 0; // gear: instance weight = facts
            InventoryEntry entry = new InventoryEntry
            {
                Kind = EntryKind.Gear,
                Id = gear.ItemInstanceId,
                Name = FirstNonEmpty(facts != null ? facts.DisplayName : null,
                    gear.DefinitionId),
                Description = facts != null ? facts.Description ?? "" : "",
                Rarity = rarity,
                TierSuffix = gear.DisplayTier ?? "",
                FactsLine = ComposeFactsLine(rarity, facts),
                Equipped = equipped,
                Quantity = 1,
                UnitWeightGrams = unit,
                TotalWeightGrams = unit,
                ArtHash = facts != null ? facts.ArtHash ?? "" : "",
                DefinitionId = gear.DefinitionId,
                ItemInstanceId = gear.ItemInstanceId,
                EquipSlot = slot ?? "",
                Actions = actions,
                EnhanceCostWood = gear.NextEnhanceCostWood,
                EnhanceChancePercent = gear.NextEnhanceChancePercent,
                NeedsDropConfirm = RarityRank(rarity) >= RarityRank("rare") || equipped
            };
            return (category, entry);
        }

        private static (InventoryCategory, InventoryEntry) ComposeStack(
            StackInput s)
        {
            ItemFacts facts = s.Facts;
            InventoryCategory category = MapCategory(facts != null ? facts.Category : null);
            string rarity = string.IsNullOrEmpty(facts != null ? facts.Rarity : null)
                ? "common" : facts.Rarity;
            EntryActions actions = EntryActions.None;
            // Stacks get Use only from a consumable effect; they never get Equip, Deploy or
            // Enhance.
            if (!string.IsNullOrEmpty(facts != null ? facts.ConsumableEffect : null))
                actions |= EntryActions.Use;
            if (s.Droppable) actions |= EntryActions.Drop;
            // Currency-category stacks are inert like currency gear.
            if (category == InventoryCategory.Currencies) actions = EntryActions.None;

            InventoryEntry entry = new InventoryEntry
            {
                Kind = EntryKind.Stack,
                Id = s.DefinitionId,
                Name = FirstNonEmpty(facts != null ? facts.DisplayName : null,
                    s.DisplayName, s.DefinitionId),
                Description = facts != null ? facts.Description ?? "" : "",
                Rarity = rarity,
                TierSuffix = "",
                FactsLine = ComposeFactsLine(rarity, facts),
                Equipped = false,
                Quantity = s.Quantity,
                UnitWeightGrams = s.WeightGrams > 0
                    ? s.WeightGrams : (facts != null ? facts.WeightGrams : 0),
                TotalWeightGrams = s.TotalWeightGrams,
                ArtHash = facts != null ? facts.ArtHash ?? "" : "",
                DefinitionId = s.DefinitionId,
                ItemInstanceId = "",
                Actions = actions,
                EnhanceCostWood = 0,
                EnhanceChancePercent = 0,
                NeedsDropConfirm = RarityRank(rarity) >= RarityRank("rare")
            };
            return (category, entry);
        }

        // Sort law: equipped first (gear), rarity desc, name, id.
        private static int CompareEntries(InventoryEntry a, InventoryEntry b)
        {
            // Equipped entries sort before unequipped ones; only gear can be equipped.
            if (a.Equipped != b.Equipped) return a.Equipped ? -1 : 1;
            // Arguments are swapped so higher ranks come first, e.g. legendary 4 before rare 2
            // before common 0.
            int rarity = RarityRank(b.Rarity).CompareTo(RarityRank(a.Rarity));
            if (rarity != 0) return rarity;
            // Names compare ignoring case, so "axe" and "Axe" tie and fall through to the id.
            int name = string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
            if (name != 0) return name;
            // The ordinal id comparison gives entries with equal name and rarity a fixed order.
            return string.Compare(a.Id, b.Id, StringComparison.Ordinal);
        }

        private static WeightView ComposeWeight(long carried, long capacity)
        {
            // A capacity of zero or less yields State Unknown with Fraction 0, which also avoids
            // dividing by zero below.
            if (capacity <= 0)
                // no capacity known: the bar vanishes.
                return new WeightView
                {
                    CarriedGrams = carried,
                    CapacityGrams = capacity,
                    Fraction = 0,
                    State = WeightState.Unknown
                };
            // With capacity 10000, carried 10000 or more is Full, 8500 to 9999 is Near since 0.85
            // × 10000 = 8500, and 8499 is Normal.
            WeightState state = carried >= capacity ? WeightState.Full
                : carried >= NearWeightFraction * capacity ? WeightState.Near
                : WeightState.Normal;
            return new WeightView
            {
                CarriedGrams = carried,
                CapacityGrams = capacity,
                Fraction = Math.Min(1.0, (double)carried / capacity),
                State = state
            };
        }

        /// <summary>"common · weapon · 9 power (blunt) · lv 10+" — empty
        /// segments drop out (armor: no power; items: no required level).</summary>
        private static string ComposeFactsLine(string rarity, ItemFacts facts)
        {
            // Example: rarity "common" with category "weapon", base power 9, damage type "blunt"
            // and required level 10 gives "common · weapon · 9 power (blunt) · lv 10+"; the
            // category is shown as the raw string, not the mapped section.
            string line = rarity;
            if (!string.IsNullOrEmpty(facts != null ? facts.Category : null))
                line += " · " + facts.Category;
            if (facts != null && facts.BasePower > 0)
                line += " · " + facts.BasePower.ToString("0.#",
                    System.Globalization.CultureInfo.InvariantCulture)
                    + " power (" + facts.DamageType + ")";
            if (facts != null && facts.RequiredLevel > 0)
                line += " · lv " + facts.RequiredLevel + "+";
            return line;
        }

        private static bool Matches(InventoryEntry entry, string search)
        {
            // Only name and description are searched; rarity, tier and the facts line are not.
            return Contains(entry.Name, search) || Contains(entry.Description, search);
        }

        private static bool Contains(string text, string search)
        {
            // Case-insensitive substring test; a null or empty text never matches.
            return !string.IsNullOrEmpty(text)
                && text.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static string FirstNonEmpty(params string[] values)
        {
            // Returns the first argument that is neither null nor empty, or an empty string when
            // none is.
            foreach (string value in values)
                if (!string.IsNullOrEmpty(value)) return value;
            return "";
        }

        /// <summary>
        /// Sets the order sections appear in; Compose only visits categories listed here, so a
        /// category missing from this array would never be shown.
        /// </summary>
        private static readonly InventoryCategory[] CategoryOrder =
        {
            InventoryCategory.Weapons,
            InventoryCategory.Armor,
            InventoryCategory.Consumables,
            InventoryCategory.Deployables,
            InventoryCategory.Materials,
            InventoryCategory.Currencies,
            InventoryCategory.Other
        };
    }
}
