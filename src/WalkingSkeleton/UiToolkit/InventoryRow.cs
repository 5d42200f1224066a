/*
 * Builds one inventory row as a fresh element tree: a clickable top line with icon, name, facts,
 * quantity and chevron, plus, when the caller passes expanded, a block of detail lines and action
 * buttons chosen from the entry's action flags. Expansion is not tracked here; the top line only
 * calls onToggle, and the caller rebuilds the row with the new expanded value. Each action button
 * forwards its flag and the entry to onAction, and the icon may keep polling artFor until real art
 * appears.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    using WalkingSkeleton.Inventory;

    /// <summary>
    /// One inventory entry: a top row (icon — name [+equipped badge] — facts —
    /// total quantity — chevron); tapping it toggles the expanded block with the available actions.
    /// </summary>
    internal static class InventoryRow
    {
        /// <summary>
        /// Interval for retrying missing art, in milliseconds: at 250 the lookup runs about four
        /// times a second for each row still waiting.
        /// </summary>
        internal const long ArtPollMs = 250;

        /// <param name="artFor">Sprite for a definition + art hash; null → built-in placeholder.</param>
        internal static VisualElement Build(
            InventoryEntry entry,
            bool expanded,
            Action onToggle,
            Func<EntryActions, InventoryEntry, Task> onAction,
            Func<string, string, Sprite> artFor)
        {
            VisualElement wrap = new VisualElement { pickingMode = PickingMode.Ignore };
            wrap.AddToClassList("cf-inv-row");
            if (entry.Equipped)
            {
                wrap.AddToClassList("cf-inv-row--equipped");
            }

            // The top line's children all ignore picking, so a click anywhere on the line arrives
            // here as a single toggle.
            VisualElement top = new VisualElement();
            top.AddToClassList("cf-inv-row-top");
            top.RegisterCallback<ClickEvent>(_ => onToggle?.Invoke());
            wrap.Add(top);

            VisualElement icon = new VisualElement { pickingMode = PickingMode.Ignore };
            icon.AddToClassList("cf-inv-icon");
            // The placeholder is set first so the icon shows something while ApplyArt has no
            // sprite; if this texture is missing too, the icon keeps its stylesheet look.
            Texture2D placeholder = Resources.Load<Texture2D>("RallavikUi/Icons/icon_items");
            if (placeholder != null)
            {
                icon.style.backgroundImage = placeholder;
            }

            ApplyArt(icon, entry.DefinitionId, entry.ArtHash, artFor);
            top.Add(icon);

            VisualElement main = new VisualElement { pickingMode = PickingMode.Ignore };
            main.AddToClassList("cf-inv-main");
            top.Add(main);

            VisualElement nameLine = new VisualElement { pickingMode = PickingMode.Ignore };
            nameLine.AddToClassList("cf-inv-name-line");
            main.Add(nameLine);

            // A tier suffix is appended after a space only when present, e.g. "Sword" with suffix
            // "+2" reads "Sword +2".
            Label name = new Label(string.IsNullOrEmpty(entry.TierSuffix) ? entry.Name : entry.Name + " " + entry.TierSuffix)
            {
                pickingMode = PickingMode.Ignore
            };
            name.AddToClassList("cf-inv-name");
            name.AddToClassList("cf-font-body-bold");
            if (entry.Equipped)
            {
                name.AddToClassList("cf-inv-name--equipped");
            }

            nameLine.Add(name);

            if (entry.Equipped)
            {
                Label badge = new Label("equipped") { pickingMode = PickingMode.Ignore };
                badge.AddToClassList("cf-inv-badge");
                badge.AddToClassList("cf-font-body-bold");
                nameLine.Add(badge);
            }

            Label facts = new Label(entry.FactsLine) { pickingMode = PickingMode.Ignore };
            facts.AddToClassList("cf-inv-facts");
            facts.AddToClassList("cf-font-body");
            main.Add(facts);

            Label qty = new Label(QtyText(entry)) { pickingMode = PickingMode.Ignore };
            qty.AddToClassList("cf-inv-qty");
            qty.AddToClassList("cf-font-body");
            top.Add(qty);

            // The chevron reflects the expanded value passed in and never flips on its own.
            Label chevron = new Label(expanded ? "v" : ">") { pickingMode = PickingMode.Ignore };
            chevron.AddToClassList("cf-inv-chevron");
            chevron.AddToClassList("cf-font-body-bold");
            top.Add(chevron);

            if (expanded)
            {
                wrap.Add(BuildExpanded(entry, onAction));
            }

            return wrap;
        }

        /// <summary>
        /// Only stacks of more than one show a count: a stack of 3 reads "×3 (&lt;total&gt; kg)"
        /// with the total weight, while a single item or a one-item stack shows just the total
        /// weight.
        /// </summary>
        private static string QtyText(InventoryEntry entry)
        {
            return entry.Kind == EntryKind.Stack && entry.Quantity > 1
                ? $"×{entry.Quantity} ({PanelUi.KgText(entry.TotalWeightGrams)} kg)"
                : PanelUi.KgText(entry.TotalWeightGrams) + " kg";
        }

        private static VisualElement BuildExpanded(InventoryEntry entry, Func<EntryActions, InventoryEntry, Task> onAction)
        {
            VisualElement block = new VisualElement { pickingMode = PickingMode.Ignore };
            block.AddToClassList("cf-inv-expanded");

            if (!string.IsNullOrEmpty(entry.Description))
            {
                block.Add(PanelUi.Sub(entry.Description));
            }

            block.Add(PanelUi.Sub(entry.FactsLine));
            // Per-unit weight is listed only for stacks with a positive unit weight, so
            // zero-weight stacks skip the line.
            if (entry.Kind == EntryKind.Stack && entry.UnitWeightGrams > 0)
            {
                block.Add(PanelUi.Sub(PanelUi.KgText(entry.UnitWeightGrams) + " kg each"));
            }

            VisualElement actions = PanelUi.Actions();
            actions.AddToClassList("cf-inv-actions");
            // Buttons always appear in this fixed order, whatever order the flags were combined
            // in.
            if (Has(entry, EntryActions.Equip))
            {
                actions.Add(PanelUi.AsyncRowButton("Equip", false, () => onAction(EntryActions.Equip, entry)));
            }

            if (Has(entry, EntryActions.Unequip))
            {
                actions.Add(PanelUi.AsyncRowButton("Unequip", false, () => onAction(EntryActions.Unequip, entry)));
            }

            if (Has(entry, EntryActions.Deploy))
            {
                actions.Add(PanelUi.AsyncRowButton("Deploy", false, () => onAction(EntryActions.Deploy, entry)));
            }

            if (Has(entry, EntryActions.Enhance))
            {
                // The label embeds cost and chance, e.g. a cost of 5 and a chance of 40 read
                // "Enhance (5w, 40%)".
                actions.Add(PanelUi.AsyncRowButton($"Enhance ({entry.EnhanceCostWood}w, {entry.EnhanceChancePercent}%)", true, () => onAction(EntryActions.Enhance, entry)));
            }

            if (Has(entry, EntryActions.Use))
            {
                actions.Add(PanelUi.AsyncRowButton("Use", false, () => onAction(EntryActions.Use, entry)));
            }

            if (Has(entry, EntryActions.Drop))
            {
                actions.Add(PanelUi.AsyncRowButton("Drop", false, () => onAction(EntryActions.Drop, entry)));
            }

            // With no action flags set, the empty button row is left out rather than adding a
            // blank strip.
            if (actions.childCount > 0)
            {
                block.Add(actions);
            }

            return block;
        }

        private static bool Has(InventoryEntry entry, EntryActions flag)
        {
            // Bitwise test: true when flag shares any bit with the entry's actions.
            return (entry.Actions & flag) != 0;
        }

        /// <summary>
        /// Shows the art for the definition's current version when available, else keeps the
        /// built-in placeholder icon. While none is available and the entry has an art hash, a
        /// low-frequency schedule keeps asking and stops itself once the art arrives.
        /// </summary>
        private static void ApplyArt(VisualElement icon, string definitionId, string artHash, Func<string, string, Sprite> artFor)
        {
            if (artFor == null)
            {
                // Without a lookup the placeholder stays and nothing is scheduled.
                return;
            }

            Sprite art = artFor(definitionId, artHash);
            if (art != null)
            {
                icon.style.backgroundImage = new StyleBackground(art);
                return;
            }

            // With no art hash there is nothing to wait for, so no poll starts and the placeholder
            // stays.
            if (string.IsNullOrEmpty(artHash))
            {
                return;
            }

            // poll is declared before the lambda so the callback can pause its own scheduled item
            // once a sprite arrives; until then each run returns early and the schedule keeps
            // going.
            IVisualElementScheduledItem poll = null;
            poll = icon.schedule.Execute(() =>
            {
                Sprite refreshed = artFor(definitionId, artHash);
                if (refreshed == null)
                {
                    return;
                }

                icon.style.backgroundImage = new StyleBackground(refreshed);
                poll?.Pause();
            });
            // Every turns the one-off Execute into a repeating check at ArtPollMs.
            poll.Every(ArtPollMs);
        }
    }
}
