/*
 * Lists craftable recipes, each row with the output's icon, name, cost line and a Craft button,
 * and runs a craft through a shortfall check, a confirm dialog and the server call. Opening the
 * panel fetches recipes and owned items together, then item art hashes once per panel instance.
 * The owned counts feed the shortfall check and are refreshed after each successful craft. A flag
 * held for the duration of a craft makes further Craft presses do nothing until it ends.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine.UIElements;
using WalkingSkeleton.Net;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>UI Toolkit Crafting panel.</summary>
    internal sealed class CraftingPanel
    {
        private readonly WalkingSkeletonController _controller;
        private readonly GameApiClient _api;
        private readonly MenuScreen _menu;
        /// <summary>
        /// Set only inside CraftAsync and cleared in its finally, so it blocks prompts while a
        /// craft request and its count refresh run.
        /// </summary>
        private bool _craftInFlight;

        /// <summary>Owned stack counts keyed by catalog definition id, refreshed when the panel opens.</summary>
        private readonly Dictionary<string, long> _stacks = new Dictionary<string, long>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>Baked icon hashes keyed by catalog definition id (empty hash means fallback art).</summary>
        private readonly Dictionary<string, string> _artHashes = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        public CraftingPanel(WalkingSkeletonController controller, GameApiClient api, MenuScreen menu)
        {
            _controller = controller;
            _api = api;
            _menu = menu;
        }

        public async Task BuildAsync(VisualElement content)
        {
            content.Clear();
            // Both requests start before either is awaited, so they run concurrently; a missing
            // recipes array is treated as empty.
            var recipesTask = _api.GetRecipesAsync();
            var itemsTask = _api.GetPlatformItemsAsync();
            var recipes = (await recipesTask).recipes ?? System.Array.Empty<RecipeDto>();
            RefreshStacks(await itemsTask);
            // Runs after the counts are in, and fetches only when no hashes are cached, so a
            // failed or empty fetch is tried again on the next open.
            await EnsureArtHashesAsync();

            if (recipes.Length == 0)
            {
                var emptyRow = PanelUi.Row();
                emptyRow.Add(PanelUi.Sub("No recipes are available yet."));
                content.Add(emptyRow);
                return;
            }

            foreach (var recipe in recipes)
            {
                var row = PanelUi.Row();
                row.AddToClassList("cf-row--split");

                var icon = new VisualElement { pickingMode = PickingMode.Ignore };
                icon.AddToClassList("cf-inv-icon");
                ApplyIcon(icon, recipe.outputDefinitionId);
                row.Add(icon);

                var main = new VisualElement { pickingMode = PickingMode.Ignore };
                main.AddToClassList("cf-row-split-main");
                // The quantity is shown only above one, e.g. "Plank ×4" for an output quantity of
                // 4.
                main.Add(PanelUi.Title(recipe.outputQuantity > 1 ? $"{recipe.displayName} ×{recipe.outputQuantity}" : recipe.displayName, true));
                main.Add(PanelUi.Sub($"Requires {CostsText(recipe)}"));
                row.Add(main);

                row.Add(PanelUi.RowButton("Craft", true, () => PromptCraft(recipe)));
                content.Add(row);
            }
        }

        private void PromptCraft(RecipeDto recipe)
        {
            if (_craftInFlight)
                return;

            // Each cost whose owned count falls short becomes one phrase: a cost of 5 Iron with 3
            // owned gives "2 more Iron". A null costs array counts as no costs, so such a recipe
            // always reaches the confirm step.
            var missing = (recipe.costs ?? System.Array.Empty<RecipeCostDto>())
                .Where(cost => Owned(cost.code) < cost.quantity)
                .Select(cost => $"{cost.quantity - Owned(cost.code)} more {CostName(cost)}")
                .ToList();
            if (missing.Count > 0)
            {
                InfoDialog.Show(_menu.Dialogs, "Insufficient materials",
                    $"You need {string.Join(", ", missing)}.");
                return;
            }

            // The confirm action discards CraftAsync's task; that method catches every exception
            // itself, so nothing goes unobserved.
            ConfirmDialog.Show(
                _menu.Dialogs,
                $"Craft {recipe.displayName}?",
                $"This will use {CostsText(recipe)}.",
                "Craft",
                false,
                () => _ = CraftAsync(recipe));
        }

        private async Task CraftAsync(RecipeDto recipe)
        {
            _craftInFlight = true;
            _menu.SetStatus("Crafting…");
            try
            {
                var result = await _api.CraftAsync(recipe.code);
                _menu.SetStatus(result.quantityGranted > 1
                    ? $"Crafted {result.displayName} ×{result.quantityGranted}."
                    : $"Crafted {result.displayName}.");
                // Counts are refreshed only after a successful craft, so the next shortfall check
                // sees the materials that were consumed. A failed refresh keeps the old counts and
                // the craft's success; the server still decides the next craft.
                try
                {
                    RefreshStacks(await _api.GetPlatformItemsAsync());
                }
                catch (System.Exception)
                {
                }
            }
            catch (GameApiException ex)
            {
                // The status is cleared, and the server's player message is shown when it has one,
                // otherwise the generic text.
                _menu.SetStatus("");
                InfoDialog.Show(_menu.Dialogs, "Can't craft that", ex.PlayerMessage ?? "Something went wrong. Please try again.");
            }
            catch (System.Exception)
            {
                _menu.SetStatus("");
                InfoDialog.Show(_menu.Dialogs, "Can't craft that", "Something went wrong. Please try again.");
            }
            finally
            {
                _craftInFlight = false;
            }
        }

        private void RefreshStacks(PlatformItemsResponse items)
        {
            // Clears before filling, so an item the server no longer returns reads as zero owned;
            // with duplicate ids the last stack's quantity wins.
            _stacks.Clear();
            foreach (var stack in items.stacks ?? System.Array.Empty<PlatformStackDto>())
                _stacks[stack.definitionId] = stack.quantity;
        }

        private async Task EnsureArtHashesAsync()
        {
            if (_artHashes.Count > 0)
                return;
            try
            {
                foreach (var definition in await _api.GetContentItemsAsync())
                {
                    if (!string.IsNullOrEmpty(definition.definitionId))
                        _artHashes[definition.definitionId] = definition.artHash ?? "";
                }
            }
            catch (System.Exception)
            {
                // Icons fall back to generic art; crafting still works.
            }
        }

        private void ApplyIcon(VisualElement icon, string definitionId)
        {
            // An id without a cached hash, or a null id, is asked for with an empty hash.
            var artHash = _artHashes.TryGetValue(definitionId ?? "", out var hash) ? hash : "";
            var sprite = _controller.ItemSpriteFor(definitionId, artHash);
            if (sprite != null)
            {
                icon.style.backgroundImage = new StyleBackground(sprite);
                return;
            }

            // Art may still be loading; poll until it arrives.
            icon.schedule.Execute(() =>
            {
                // Uses the same definition id and hash as the first lookup, captured by the
                // closure; the schedule stops once the lookup returns non-null.
                var resolved = _controller.ItemSpriteFor(definitionId, artHash);
                if (resolved != null)
                    icon.style.backgroundImage = new StyleBackground(resolved);
            }).Every(InventoryRow.ArtPollMs).Until(() => _controller.ItemSpriteFor(definitionId, artHash) != null);
        }

        private long Owned(string definitionId)
        {
            // A null id looks up the empty key and so reads as zero; lookups ignore case.
            return _stacks.TryGetValue(definitionId ?? "", out var qty) ? qty : 0;
        }

        private static string CostsText(RecipeDto recipe)
        {
            // Joins each cost as quantity and name: 2 Wood and 1 Iron give "2 Wood, 1 Iron", and
            // no costs give an empty string.
            return string.Join(", ", (recipe.costs ?? System.Array.Empty<RecipeCostDto>())
                .Select(cost => $"{cost.quantity} {CostName(cost)}"));
        }

        private static string CostName(RecipeCostDto cost)
        {
            // An empty display name falls back to the cost's code.
            return string.IsNullOrEmpty(cost.displayName) ? cost.code : cost.displayName;
        }
    }
}
