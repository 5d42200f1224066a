/*
 * Caches server-published content definitions for items, characters, resource nodes and buildings
 * in ordinal, case-sensitive dictionaries, and answers lookups from them. RefreshIfChangedAsync
 * asks the API for the manifest. Only when the manifest's version is nonzero and differs from the
 * cached one does it fetch every content list, build fresh dictionaries and swap them in together
 * with the new version. Lookups read whichever dictionaries are current. Before the first
 * successful refresh they return null, or a prettified fallback name from ItemName.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WalkingSkeleton.Net
{
    public sealed class ContentCatalog
    {
        private readonly GameApiClient _api;
        /// <summary>
        /// Each lookup dictionary starts empty. RefreshIfChangedAsync replaces it whole rather than
        /// editing it in place.
        /// </summary>
        private Dictionary<string, string> _itemNames = new Dictionary<string, string>(StringComparer.Ordinal);
        private Dictionary<string, ContentItemDefinitionDto> _items =
            new Dictionary<string, ContentItemDefinitionDto>(StringComparer.Ordinal);
        private Dictionary<string, ContentCharacterDto> _characters =
            new Dictionary<string, ContentCharacterDto>(StringComparer.Ordinal);
        private Dictionary<string, ContentResourceNodeDto> _resourceNodes =
            new Dictionary<string, ContentResourceNodeDto>(StringComparer.Ordinal);
        private Dictionary<string, ContentBuildingDto> _buildings =
            new Dictionary<string, ContentBuildingDto>(StringComparer.Ordinal);

        public ContentCatalog(GameApiClient api) { this._api = api; }
        /// <summary>
        /// Stays 0 until a refresh succeeds, and is set only after every dictionary has been
        /// swapped.
        /// </summary>
        public int Version { get; private set; }

        public string ItemName(string definitionId)
        {
            // A null or empty id becomes "item" through Prettify.
            if (string.IsNullOrEmpty(definitionId)) return Prettify(definitionId);
            // Unknown ids, and known ids with an empty display name, fall back to Prettify; for
            // example "iron_ore" becomes "iron ore".
            return this._itemNames.TryGetValue(definitionId, out var name) && !string.IsNullOrEmpty(name)
                ? name
                : Prettify(definitionId);
        }

        public ContentItemDefinitionDto ItemDetail(string definitionId)
        {
            if (string.IsNullOrEmpty(definitionId)) return null;
            return this._items.TryGetValue(definitionId, out var dto) ? dto : null;
        }

        public ContentCharacterDto Character(string definitionCode)
        {
            if (string.IsNullOrEmpty(definitionCode)) return null;
            return this._characters.TryGetValue(definitionCode, out var dto) ? dto : null;
        }

        public ContentResourceNodeDto ResourceNode(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            return this._resourceNodes.TryGetValue(code, out var dto) ? dto : null;
        }

        public ContentBuildingDto Building(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            return this._buildings.TryGetValue(code, out var dto) ? dto : null;
        }

        // Player-Flag build cost as placement copy (cost/time shown before
        // committing) — e.g. "Requires 100 Wood · 60s build".
        public string PlayerFlagBuildRequirement()
        {
            // Building only returns enabled buildings, because disabled ones are dropped during
            // refresh. A disabled or absent player_flag therefore yields null here.
            var building = this.Building("player_flag");
            var costs = building?.buildCost;
            if (costs == null || costs.Length == 0) return null;
            var parts = new List<string>(costs.Length);
            foreach (var c in costs)
            {
                // Null entries, entries without a code and entries with a non-positive quantity
                // add no text. If all are skipped, the method returns null.
                if (c == null || string.IsNullOrEmpty(c.code) || c.quantity <= 0) continue;
                parts.Add($"{c.quantity:N0} {this.ItemName(c.code)}");
            }

            if (parts.Count == 0) return null;
            // buildSeconds 60 gives " · 60s build"; zero or less omits the suffix. N0 uses
            // current-culture grouping, so 1500 renders as "1,500" under en-US.
            var timeSuffix = building.buildSeconds > 0 ? $" · {building.buildSeconds:N0}s build" : "";
            return "Requires " + string.Join(", ", parts) + timeSuffix;
        }

        public async Task<bool> RefreshIfChangedAsync()
        {
            var manifest = await this._api.GetContentManifestAsync();
            // Returns false for a missing manifest, a version of 0, or a version equal to the one
            // already loaded.
            if (manifest == null || manifest.version == 0 || (manifest.version == this.Version && this.Version != 0))
                return false;

            // A null list is treated as empty, which empties that category once the swap below
            // runs.
            var defs = await this._api.GetContentItemsAsync() ?? Array.Empty<ContentItemDefinitionDto>();
            var names = new Dictionary<string, string>(StringComparer.Ordinal);
            var details = new Dictionary<string, ContentItemDefinitionDto>(StringComparer.Ordinal);
            foreach (var dto in defs)
            {
                // Definitions without an id are skipped. With a duplicate id, the later entry
                // overwrites the earlier one.
                if (string.IsNullOrEmpty(dto.definitionId)) continue;
                names[dto.definitionId] = dto.displayName;
                details[dto.definitionId] = dto;
            }

            var chars = await this._api.GetContentCharactersAsync() ?? Array.Empty<ContentCharacterDto>();
            var byCode = new Dictionary<string, ContentCharacterDto>(StringComparer.Ordinal);
            foreach (var dto in chars)
            {
                if (string.IsNullOrEmpty(dto.code)) continue;
                byCode[dto.code] = dto;
            }

            var nodes = await this._api.GetContentResourceNodesAsync() ?? Array.Empty<ContentResourceNodeDto>();
            var nodesByCode = new Dictionary<string, ContentResourceNodeDto>(StringComparer.Ordinal);
            foreach (var dto in nodes)
            {
                if (string.IsNullOrEmpty(dto.code)) continue;
                nodesByCode[dto.code] = dto;
            }

            var buildings = await this._api.GetContentBuildingsAsync() ?? Array.Empty<ContentBuildingDto>();
            var buildingsByCode = new Dictionary<string, ContentBuildingDto>(StringComparer.Ordinal);
            foreach (var dto in buildings)
            {
                // Disabled buildings never enter the catalog, so Building returns null for them.
                if (string.IsNullOrEmpty(dto.code) || !dto.enabled) continue;
                buildingsByCode[dto.code] = dto;
            }

            // The swap happens only after every fetch has completed. An exception from any fetch
            // leaves the previous dictionaries and Version in place.
            this._itemNames = names;
            this._items = details;
            this._characters = byCode;
            this._resourceNodes = nodesByCode;
            this._buildings = buildingsByCode;
            this.Version = manifest.version;
            return true;
        }

        private static string Prettify(string definitionId)
        {
            // Only underscores are rewritten; case and other characters stay as they are.
            return string.IsNullOrEmpty(definitionId) ? "item" : definitionId.Replace('_', ' ');
        }
    }
}
