// Stand-in for the game's backend (not the real server): /v1/content/* — the manifest, the four catalog lists
// (bare JSON arrays) and the art routes, which serve the placeholder PNG of every 64-hex hash the catalog names.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer;

public static class ContentRoutes
{
    public static object[] ItemList() => Catalog.Items.Select(i => (object)new
    {
        definitionId = i.Id, displayName = i.Name, tradable = i.Tradable, stackLimit = i.StackLimit, weightGrams = i.WeightGrams,
        description = i.Description, category = i.Category, rarity = i.Rarity, iconId = i.Id, equipSlot = i.EquipSlot, basePower = i.BasePower,
        damageType = i.DamageType, requiredLevel = i.RequiredLevel, artHash = i.ArtHash, consumableEffect = i.Consumable,
        effectMagnitude = i.Magnitude, behaviorType = i.Behavior
    }).ToArray();

    public static object[] CharacterList() => Catalog.Characters.Select(c => (object)new
    {
        code = c.Code, displayName = c.Name, behavior = c.Behavior, shopCode = c.ShopCode,
        shopEntries = c.Shop.Select(s => new { itemCode = s.Item, buyPriceCrowns = s.Buy, sellPriceCrowns = s.Sell }).ToArray()
    }).ToArray();

    public static object[] NodeList() => Catalog.Nodes.Select(n => (object)new
    {
        code = n.Code, displayName = n.Name, itemCode = n.ItemCode, respawnMode = n.RespawnMode, capacity = n.Capacity,
        interactionRadiusMeters = n.RadiusMeters, artHash = n.ArtHash
    }).ToArray();

    public static object[] BuildingList() => Catalog.Buildings.Select(b => (object)new
    {
        code = b.Code, buildCost = b.Cost.Select(c => new { code = c.Code, quantity = c.Quantity }).ToArray(), buildSeconds = b.Seconds, enabled = b.Enabled
    }).ToArray();

    public static void Map(WebApplication app, ServerState state)
    {
        app.MapGet("/v1/content/manifest", () =>
        {
            var lists = new[] { ItemList(), CharacterList(), NodeList(), BuildingList() };
            var hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(lists)))).ToLowerInvariant();
            return Results.Json(new { version = Catalog.Version, hash, count = lists.Sum(l => l.Length) });
        });
        app.MapGet("/v1/content/items", () => Results.Json(ItemList()));
        app.MapGet("/v1/content/characters", () => Results.Json(CharacterList()));
        app.MapGet("/v1/content/resource-nodes", () => Results.Json(NodeList()));
        app.MapGet("/v1/content/buildings", () => Results.Json(BuildingList()));
        app.MapGet("/v1/content/resource-art/{hash}", (HttpContext ctx, string hash) => Art(ctx, hash, Catalog.Nodes.Select(n => n.ArtHash)));
        app.MapGet("/v1/content/item-art/{hash}", (HttpContext ctx, string hash) => Art(ctx, hash, Catalog.Items.Select(i => i.ArtHash)));
    }

    static IResult Art(HttpContext ctx, string hash, IEnumerable<string> named)
    {
        if (!named.Contains(hash) || !Catalog.Art.TryGetValue(hash, out var png)) return Http.NotFound("There is no art with that hash.");
        ctx.Response.Headers.CacheControl = "public, max-age=31536000, immutable";
        return Results.Bytes(png, "image/png", entityTag: new Microsoft.Net.Http.Headers.EntityTagHeaderValue("\"" + hash + "\""));
    }
}
