/*
 * Plain data shapes for the game API's requests and responses, covering staff tools, the platform
 * account and profile, inventory, friends, content definitions, shops and forging. Every member is
 * a public field, which is what field-based serializers read and write, so renaming a field
 * changes the key it binds to. Timestamps such as createdAt, joinedAt and expiresAt are kept as
 * strings, leaving any parsing to callers. The content types are what ContentCatalog indexes, and
 * the Wrapper classes hold a list under a field named items.
 */
using System;

namespace WalkingSkeleton.Net
{
    [Serializable] public class StaffPlayerDto
    {
        public string playerId;
        public string accountId;
        public string displayName;
        public string worldCell;
        public string createdAt;
    }
    /// <summary>
    /// Search results arrive in a single items array.
    /// </summary>
    [Serializable] public class StaffSearchResponse { public StaffPlayerDto[] items; }

    /// <summary>
    /// Location is carried both as latitude/longitude doubles and as a worldCell string. The ban
    /// fields are plain strings with no parsing or validation.
    /// </summary>
    [Serializable] public class InspectResponse
    {
        public string playerId;
        public string accountId;
        public string displayName;
        public string username;
        public string role;
        public double latitude;
        public double longitude;
        public string worldCell;
        public string createdAt;
        public string banReason;
        public string banExpiresAt;
    }

    [Serializable] public class RenameRequest { public string displayName; }
    /// <summary>
    /// The grant quantity is a long, matching the long balances elsewhere in these models.
    /// </summary>
    [Serializable] public class GrantWoodRequest { public long quantity; }
    /// <summary>
    /// The ban duration is given in whole hours as an int.
    /// </summary>
    [Serializable] public class BanRequest { public string reason; public int hours; }
    [Serializable] public class SetRoleRequest { public string role; }
    [Serializable] public class InventoryEntryDto { public string itemCode; public long quantity; }
    [Serializable] public class InventoryResponse { public InventoryEntryDto[] entries; }
    [Serializable] public class TicketRequest { public string clientVersion; public string platform; public string nonce; }
    [Serializable] public class TicketResponse { public string ticket; public string expiresAt; }

    /// <summary>
    /// Nests the XP curve, the per-skill progress and the active hero, whose shape carries only a
    /// level.
    /// </summary>
    [Serializable]
    public class PlatformMeResponse
    {
        public string accountId;
        public string username;
        public string gender;
        public string joinedAt;
        public long kills;
        public long deaths;
        public PlatformCharacterXpDto characterXp;
        public PlatformSkillDto[] skills;
        public string displayName;
        public PlatformHeroDto activeHero;
    }

    [Serializable]
    public class PlatformHeroDto
    {
        public int level;
    }

    /// <summary>
    /// Holds progression values as received; nothing in this class computes milestones or the curve
    /// from them.
    /// </summary>
    [Serializable]
    public class PlatformCharacterXpDto
    {
        public long totalXp;
        public int milestone;
        public long xpIntoMilestone;
        public long xpForNextMilestone;
        public int curveBaseXp;
        public double curveGrowth;
        public int maxMilestone;
    }

    [Serializable]
    public class PlatformSkillDto
    {
        public string code;
        public string name;
        public int level;
        public long xp;
        public int maxLevel;
        public long nextLevelXp;
    }

    /// <summary>
    /// Counts owned flags as flagsOwned and lists skills. MyProfileDto instead uses flags and adds
    /// pending friend requests.
    /// </summary>
    [Serializable]
    public class PublicProfileDto
    {
        public string username;
        public string gender;
        public string joinedAt;
        public string bio;
        public string lastActiveAt;
        public string city;
        public string kingdom;
        public int level;
        public long crowns;
        public long flagsOwned;
        public PublicProfileSkillDto[] skills;
        public ProfileTrophyDto[] trophies;
        public string[] friends;
        public string[] enemies;
    }

    [Serializable]
    public class PublicProfileSkillDto
    {
        public string code;
        public string name;
        public int level;
    }

    /// <summary>
    /// The owner's view of a profile: it includes incoming and outgoing friend requests but no
    /// skills list.
    /// </summary>
    [Serializable]
    public class MyProfileDto
    {
        public string username;
        public string gender;
        public string joinedAt;
        public string bio;
        public string lastActiveAt;
        public string city;
        public string kingdom;
        public int level;
        public long crowns;
        public long flags;
        public ProfileTrophyDto[] trophies;
        public string[] friends;
        public string[] enemies;
        public string[] incomingRequests;
        public string[] outgoingRequests;
    }

    /// <summary>
    /// definitionId can be passed to ContentCatalog.ItemName to get a display label.
    /// </summary>
    [Serializable]
    public class ProfileTrophyDto
    {
        public string itemInstanceId;
        public string definitionId;
        public string displayTier;
    }

    [Serializable] public class BioRequest { public string bio; }
    [Serializable] public class TrophyAddRequest { public string itemInstanceId; }
    [Serializable] public class FriendRequestRequest { public string username; }
    [Serializable] public class FriendRespondRequest { public string username; public bool accept; }
    [Serializable] public class FriendStateResponse { public string state; }

    /// <summary>
    /// Reports woodBalance and crowns as top-level numbers alongside the wallets array. Stacks give
    /// quantities per definition, and items list individual instances with their own enhancement
    /// state.
    /// </summary>
    [Serializable]
    public class PlatformItemsResponse
    {
        public long woodBalance;
        public long crowns;
        public PlatformWalletDto[] wallets;
        public PlatformStackDto[] stacks;
        public PlatformWeightDto weight;
        public PlatformItemDto[] items;
    }

    [Serializable]
    public class PlatformWalletDto
    {
        public string currency;
        public long balance;
        public string displayName;
        public bool droppable;
    }

    /// <summary>
    /// totalWeightGrams is supplied alongside weightGrams and quantity rather than computed here.
    /// </summary>
    [Serializable]
    public class PlatformStackDto
    {
        public string definitionId;
        public string displayName;
        public long quantity;
        public int weightGrams;
        public long totalWeightGrams;
        public bool droppable;
    }

    /// <summary>
    /// Both carried weight and capacity are in grams, as longs.
    /// </summary>
    [Serializable]
    public class PlatformWeightDto
    {
        public long carriedGrams;
        public long capacityGrams;
    }

    /// <summary>
    /// Carries both equippedSlot and equipSlot. The next enhancement's wood cost and success chance
    /// arrive as ints.
    /// </summary>
    [Serializable] public class PlatformItemDto
    {
        public string itemInstanceId;
        public string definitionId;
        public string state;
        public int enhancementStep;
        public string displayTier;
        public string equippedSlot;
        public bool atMaxTier;
        public int nextEnhanceCostWood;
        public int nextEnhanceChancePercent;
        public string equipSlot;
        public bool droppable;
    }

    /// <summary>
    /// ContentCatalog reads only version: 0 means nothing to load, and a repeated version skips the
    /// refresh. hash and count are not read there.
    /// </summary>
    [Serializable]
    public class ContentManifestDto
    {
        public int version;
        public string hash;
        public int count;
    }

    /// <summary>
    /// ContentCatalog keys these by definitionId, and ItemName returns displayName when it is not
    /// empty.
    /// </summary>
    [Serializable]
    public class ContentItemDefinitionDto
    {
        public string definitionId;
        public string displayName;
        public bool tradable;
        public int stackLimit;
        public int weightGrams;
        public string description;
        public string category;
        public string rarity;
        public string iconId;
        public string equipSlot;
        public double basePower;
        public string damageType;
        public int requiredLevel;
        public string artHash;
        public string consumableEffect;
        public int effectMagnitude;
        public string behaviorType;
    }

    [Serializable] public class ContentItemsWrapper { public ContentItemDefinitionDto[] items; }

    /// <summary>
    /// Buy and sell prices are both in crowns.
    /// </summary>
    [Serializable]
    public class ContentShopEntryDto
    {
        public string itemCode;
        public long buyPriceCrowns;
        public long sellPriceCrowns;
    }

    /// <summary>
    /// Indexed by code in ContentCatalog, and each character can carry its own shop entries.
    /// </summary>
    [Serializable]
    public class ContentCharacterDto
    {
        public string code;
        public string displayName;
        public string behavior;
        public string shopCode;
        public ContentShopEntryDto[] shopEntries;
    }

    [Serializable] public class ContentCharactersWrapper { public ContentCharacterDto[] items; }

    /// <summary>
    /// Indexed by code in ContentCatalog. itemCode names the item this node is associated with.
    /// </summary>
    [Serializable]
    public class ContentResourceNodeDto
    {
        public string code;
        public string displayName;
        public string itemCode;
        public string respawnMode;
        public int capacity;
        public double interactionRadiusMeters;
        public string artHash;
    }

    [Serializable] public class ContentResourceNodesWrapper { public ContentResourceNodeDto[] items; }

    /// <summary>
    /// PlayerFlagBuildRequirement resolves code through ItemName and skips entries whose quantity
    /// is 0 or less.
    /// </summary>
    [Serializable]
    public class ContentBuildingCostDto
    {
        public string code;
        public int quantity;
    }

    /// <summary>
    /// When enabled is false, ContentCatalog drops the building during refresh.
    /// </summary>
    [Serializable]
    public class ContentBuildingDto
    {
        public string code;
        public ContentBuildingCostDto[] buildCost;
        public int buildSeconds;
        public bool enabled;
    }

    [Serializable] public class ContentBuildingsWrapper { public ContentBuildingDto[] items; }

    /// <summary>
    /// Unlike the content shop entries, each listing names its own currency.
    /// </summary>
    [Serializable]
    public class ShopListingDto
    {
        public string listingId;
        public string definitionId;
        public long price;
        public string currency;
    }

    [Serializable] public class ShopListingsWrapper { public ShopListingDto[] items; }

    /// <summary>
    /// Each forge call sends a requestId together with the item instance to enhance.
    /// </summary>
    [Serializable] public class PlatformForgeRequest
    {
        public string requestId;
        public string itemInstanceId;
    }

    /// <summary>
    /// Reports the outcome and the new tier, plus a replayed flag. Wood amounts for this attempt
    /// are longs, while the next attempt's cost and chance are ints.
    /// </summary>
    [Serializable] public class PlatformForgeResponse
    {
        public string itemInstanceId;
        public bool succeeded;
        public int enhancementStep;
        public string displayTier;
        public long woodCost;
        public long woodRemaining;
        public int nextCostWood;
        public int nextChancePercent;
        public bool replayed;
    }
}
