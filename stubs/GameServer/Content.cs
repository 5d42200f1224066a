// Stand-in for the game's backend (not the real server): the stand-in's own small content catalog (items,
// characters, resource nodes, buildings, recipes, currencies, travel spots) that the REST routes and the world
// simulation use, and the blank placeholder PNGs for its art (each art hash is the SHA-256 of its PNG bytes).
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace GameServer;

public sealed class ItemDef
{
    public string Id, Name, Category, Rarity = "common", Description = "", EquipSlot = "", DamageType = "", Consumable = "",
        Behavior = "", Deploys = "";
    public int StackLimit = 1, WeightGrams, Magnitude, RequiredLevel;
    public double BasePower;
    public bool Tradable = true;
    public bool Stackable => StackLimit > 1;
    public string ArtHash;
}

public sealed class CharacterDef
{
    public string Code, Name, Behavior, ShopCode = "";
    public int Level = 1, Hp = 30, Damage = 4;
    public (string Item, long Buy, long Sell)[] Shop = Array.Empty<(string, long, long)>();
}

public sealed class NodeDef
{
    public string Code, Name, ItemCode, RespawnMode = "cooldown", ArtHash;
    public int Capacity, RespawnSeconds = 60;
    public double RadiusMeters = 30;
}

public sealed class RecipeDef
{
    public string Code, Name, Output;
    public int OutputQuantity = 1;
    public (string Code, int Quantity)[] Costs;
}

public static class Catalog
{
    public static int Version = 1; // a content deploy (the operator's `deploy`) bumps it
    public const long CapacityGrams = 50000;
    public const int MaxEnhanceStep = 10;

    public static readonly (string Code, string Name, bool Droppable)[] Currencies =
        { ("crowns", "Crowns", true), ("wayfeathers", "Wayfeathers", false) };

    public static readonly ItemDef[] Items =
    {
        new() { Id = "wood", Name = "Wood", Category = "material", StackLimit = 999, WeightGrams = 100, Description = "Oak logs for building and forging." },
        new() { Id = "arrows", Name = "Arrows", Category = "material", StackLimit = 500, WeightGrams = 20, Description = "Ammunition for bows." },
        new() { Id = "wolf_pelt", Name = "Wolf Pelt", Category = "material", StackLimit = 50, WeightGrams = 800, Rarity = "uncommon", Description = "Taken from a wolf." },
        new() { Id = "healing_potion", Name = "Healing Potion", Category = "consumable", StackLimit = 20, WeightGrams = 200, Consumable = "heal", Magnitude = 30, Description = "Restores 30 HP." },
        new() { Id = "iron_sword", Name = "Iron Sword", Category = "weapon", EquipSlot = "weapon", BasePower = 12, DamageType = "slash", WeightGrams = 1500, Description = "A plain, sturdy blade." },
        new() { Id = "hunting_bow", Name = "Hunting Bow", Category = "weapon", EquipSlot = "weapon", BasePower = 10, DamageType = "pierce", WeightGrams = 900, Rarity = "uncommon", Behavior = "projectile_weapon", RequiredLevel = 2, Description = "Shoots arrows." },
        new() { Id = "guard_contract", Name = "Guard Contract", Category = "deployable", WeightGrams = 100, Deploys = "guard", Description = "Hires a guard who stands where you deploy him." },
        new() { Id = "worker_contract", Name = "Worker Contract", Category = "deployable", WeightGrams = 100, Deploys = "worker", Description = "Hires a worker who gathers wood for you." },
        new() { Id = "shopkeeper_contract", Name = "Shopkeeper Contract", Category = "deployable", WeightGrams = 100, Deploys = "shopkeeper", Rarity = "rare", Description = "Hires a shopkeeper who sells your wares." },
    };

    public static readonly CharacterDef[] Characters =
    {
        new() { Code = "wolf", Name = "Wolf", Behavior = "aggressive", Level = 2, Hp = 40, Damage = 6 },
        new() { Code = "guard", Name = "Guard", Behavior = "guard", Level = 3, Hp = 80, Damage = 8 },
        new() { Code = "worker", Name = "Worker", Behavior = "worker", Level = 1, Hp = 30, Damage = 2 },
        new() { Code = "shopkeeper", Name = "Shopkeeper", Behavior = "shopkeeper", ShopCode = "general_store", Hp = 50,
            Shop = new[] { ("healing_potion", 25L, 10L), ("arrows", 2L, 1L), ("iron_sword", 150L, 60L), ("wood", 3L, 1L) } },
    };

    public static readonly NodeDef[] Nodes =
    {
        new() { Code = "oak_tree", Name = "Oak Tree", ItemCode = "wood", Capacity = 6, RespawnSeconds = 90 },
    };

    public static readonly (string Code, (string Code, int Quantity)[] Cost, int Seconds, bool Enabled)[] Buildings =
        { ("player_flag", new[] { ("wood", 100) }, 60, true) };

    public static readonly RecipeDef[] Recipes =
    {
        new() { Code = "arrows", Name = "Bundle of Arrows", Output = "arrows", OutputQuantity = 10, Costs = new[] { ("wood", 2) } },
        new() { Code = "healing_potion", Name = "Healing Potion", Output = "healing_potion", Costs = new[] { ("wolf_pelt", 1), ("wood", 5) } },
        new() { Code = "hunting_bow", Name = "Hunting Bow", Output = "hunting_bow", Costs = new[] { ("wood", 30) } },
    };

    public static readonly (string Id, string Kind, string Name, double Lat, double Lon)[] Landmarks =
    {
        ("times_square", "landmark", "Times Square", 40.758, -73.9855),
        ("central_park", "landmark", "Central Park", 40.7829, -73.9654),
        ("brooklyn_bridge", "landmark", "Brooklyn Bridge", 40.7061, -73.9969),
    };

    // hash -> PNG bytes, for every art hash the catalog names.
    public static readonly Dictionary<string, byte[]> Art = new();

    static Catalog()
    {
        foreach (var i in Items) i.ArtHash = AddArt("item:" + i.Id);
        foreach (var n in Nodes) n.ArtHash = AddArt("node:" + n.Code);
    }

    static string AddArt(string name)
    {
        var png = Png.Blank(128, 0, 0, 0, 0, name);
        var hash = Convert.ToHexString(SHA256.HashData(png)).ToLowerInvariant();
        Art[hash] = png;
        return hash;
    }

    public static ItemDef Item(string id) => Items.FirstOrDefault(i => string.Equals(i.Id, id, StringComparison.OrdinalIgnoreCase));
    public static CharacterDef Character(string code) => Characters.FirstOrDefault(c => c.Code == code);
    public static NodeDef Node(string code) => Nodes.FirstOrDefault(n => n.Code == code);
    public static string ItemName(string id) => Item(id)?.Name ?? Currencies.FirstOrDefault(c => c.Code == id).Name ?? id;

    // Forge curve: step s -> s+1 costs 10·(s+1) wood and succeeds with max(10, 100 − 10·s) percent.
    public static int EnhanceCost(int step) => step >= MaxEnhanceStep ? 0 : 10 * (step + 1);
    public static int EnhanceChance(int step) => step >= MaxEnhanceStep ? 0 : Math.Max(10, 100 - 10 * step);
}

// Minimal PNG writer (RGBA, one solid colour) with an optional tEXt "Comment" chunk.
public static class Png
{
    static readonly uint[] Crc = Enumerable.Range(0, 256).Select(n =>
    {
        uint c = (uint)n;
        for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
        return c;
    }).ToArray();

    public static byte[] Blank(int size, byte r, byte g, byte b, byte a, string comment = null)
    {
        var raw = new byte[size * (size * 4 + 1)];
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
            {
                int o = y * (size * 4 + 1) + 1 + x * 4;
                raw[o] = r; raw[o + 1] = g; raw[o + 2] = b; raw[o + 3] = a;
            }
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        var ihdr = new byte[13];
        WriteBe(ihdr, 0, (uint)size); WriteBe(ihdr, 4, (uint)size);
        ihdr[8] = 8; ihdr[9] = 6;
        Chunk(png, "IHDR", ihdr);
        if (comment != null) Chunk(png, "tEXt", Encoding.Latin1.GetBytes("Comment\0" + comment));
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    static void WriteBe(byte[] b, int o, uint v)
    {
        b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var head = new byte[8];
        WriteBe(head, 0, (uint)data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
        uint c = 0xFFFFFFFF;
        foreach (var x in head.Skip(4).Concat(data)) c = Crc[(c ^ x) & 0xFF] ^ (c >> 8);
        var tail = new byte[4];
        WriteBe(tail, 0, c ^ 0xFFFFFFFF);
        s.Write(head); s.Write(data); s.Write(tail);
    }
}
