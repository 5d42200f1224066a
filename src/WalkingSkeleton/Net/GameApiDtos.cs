/*
 * Plain data shapes for the game server's JSON. Request classes are filled in and serialized as
 * bodies, and response classes are populated from replies. Nested classes and arrays, such as
 * AnchorDto inside PlayerResponse or FlagResponse[] inside NearbyFlagsResponse, map to nested JSON
 * objects and arrays. The types hold no logic and share no state. Times arrive either as string
 * timestamps or as Unix-millisecond longs, depending on the type. Several requests carry an id
 * made by the client (requestId, craftId, clientMessageId), and matching responses report
 * replayed.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace WalkingSkeleton.Net
{
    /// <summary>
    /// [Serializable] with public fields lets Unity's JsonUtility read and write these shapes.
    /// Field names must match the JSON keys exactly.
    /// </summary>
    [Serializable]
    public class TokenResponse
    {
        /// <summary>
        /// Same three token fields as RegisteredResponse. PlayerPrefsTokenStore keeps only the
        /// access and refresh tokens, so expiresAt is not persisted there.
        /// </summary>
        public string accessToken;
        /// <summary>
        /// Timestamps are kept as strings; callers parse them when needed.
        /// </summary>
        public string expiresAt;
        public string refreshToken;
    }

    /// <summary>
    /// Only the refresh token goes in the body; there is no access token field.
    /// </summary>
    [Serializable]
    public class RefreshRequest
    {
        public string refreshToken;
    }

    /// <summary>
    /// The verify form passes the API client a trimmed code, and an empty code never gets past that
    /// form's check.
    /// </summary>
    [Serializable]
    public class VerifyEmailRequest
    {
        public string code;
    }

    /// <summary>
    /// The forgot-password card sends a trimmed email and then pre-fills the reset card's email
    /// field with that same string.
    /// </summary>
    [Serializable]
    public class ForgotPasswordRequest
    {
        public string email;
    }

    /// <summary>
    /// The reset card trims email and code but passes newPassword exactly as typed, so leading and
    /// trailing spaces stay part of the password.
    /// </summary>
    [Serializable]
    public class ResetPasswordRequest
    {
        public string email;
        public string code;
        public string newPassword;
    }

    [Serializable]
    public class RegisterRequest
    {
        public string email;
        public string username;
        public string password;
        /// <summary>
        /// The register card sends "female" or "male" from its chips, or "" when no chip was
        /// picked.
        /// </summary>
        public string gender;
    }

    [Serializable]
    public class PasswordLoginRequest
    {
        /// <summary>
        /// One key takes either identifier. The sign-in form trims it but leaves the password
        /// untouched.
        /// </summary>
        public string usernameOrEmail;
        public string password;
    }

    [Serializable]
    public class RegisteredResponse
    {
        /// <summary>
        /// Account identity plus the same token fields as TokenResponse, so a registration reply
        /// also carries a session; AuthFlow enters the world right after registering.
        /// </summary>
        public string accountId;
        public string username;
        public string accessToken;
        public string expiresAt;
        public string refreshToken;
    }

    [Serializable]
    public class IdentityMeResponse
    {
        public string accountId;
        public string username;
        public string email;
        public string role;
        public bool isRegistered;
        public bool emailVerified;
        public string createdAt;
        public bool hasCustomAvatar;
        public string avatarObjectStorageKey;
        public string avatarCatalogId;
    }

    [Serializable]
    public class CreatePlayerRequest
    {
        public string displayName;
        public string gender;
    }

    [Serializable]
    public class AnchorDto
    {
        /// <summary>
        /// Filled from the object nested under PlayerResponse's anchor key. updatedAt is a string
        /// timestamp, while anchorRevision gives an integer to compare.
        /// </summary>
        public double latitude;
        public double longitude;
        public string updatedAt;
        /// <summary>
        /// Lets the client tell which anchor update is newer.
        /// </summary>
        public long anchorRevision;
        public string terrain;
        public bool adjustedToLand;
        public string displayName;
    }

    [Serializable]
    public class PlayerResponse
    {
        public string playerId;
        public string displayName;
        public string gender;
        public AnchorDto anchor;
        public string worldCell;
    }

    [Serializable]
    public class SetAnchorRequest
    {
        public double latitude;
        public double longitude;
        /// <summary>
        /// The requestId fields go with the `replayed` flags in the responses, which report a
        /// request the server had already processed.
        /// </summary>
        public string requestId;
        public double horizontalAccuracyMeters;
        public string source;
    }

    [Serializable]
    public class LoadoutRequest
    {
        public string slot;
        public string itemInstanceId;
    }

    [Serializable]
    public class PositionResponse
    {
        /// <summary>
        /// The current point and the roam center are separate coordinate pairs, so the two can
        /// differ. MoveResponse carries both again after a move.
        /// </summary>
        public double latitude;
        public double longitude;
        public double roamCenterLatitude;
        public double roamCenterLongitude;
        public string worldCell;
        public string updatedAt;
    }

    [Serializable]
    public class MoveRequest
    {
        public string requestId;
        public double latitude;
        public double longitude;
    }

    [Serializable]
    public class MoveResponse
    {
        public double latitude;
        public double longitude;
        public double roamCenterLatitude;
        public double roamCenterLongitude;
        public string worldCell;
        public double distanceMeters;
        /// <summary>
        /// True when the server answered from an earlier move with the same requestId rather than
        /// moving again.
        /// </summary>
        public bool replayed;
        public string movedAt;
    }

    [Serializable]
    public class NearbyPlayer
    {
        public string playerId;
        public string displayName;
        public double latitude;
        public double longitude;
        public double distanceMeters;
    }

    [Serializable]
    public class NearbyResponse
    {
        public double radiusMeters;
        public NearbyPlayer[] players;
    }

    [Serializable]
    public class PlaceFlagRequest
    {
        public string requestId;
        public double latitude;
        public double longitude;
    }

    /// <summary>
    /// messageId is the id the server assigns. The clientMessageId a sender chose in
    /// SendChatRequest is not echoed here.
    /// </summary>
    [Serializable]
    public class ChatMessageDto
    {
        public string messageId;
        public string channel;
        public string accountId;
        public string username;
        public string body;
        /// <summary>
        /// Per-message sequence number, kept alongside sentAtUnixMs.
        /// </summary>
        public long seq;
        public long sentAtUnixMs;
    }

    [Serializable]
    public class ChatMessagesWrapper
    {
        /// <summary>
        /// JsonUtility cannot read a bare top-level JSON array, so the message list needs an
        /// enclosing object whose key is items.
        /// </summary>
        public ChatMessageDto[] items;
    }

    [Serializable]
    public class SendChatRequest
    {
        public string channel;
        public string body;
        /// <summary>
        /// Chosen by the sender and separate from the messageId the server puts on ChatMessageDto.
        /// </summary>
        public string clientMessageId;
    }

    [Serializable]
    public class MailMessageDto
    {
        public long id;
        public string messageId;
        public string kind;
        public string senderUsername;
        public string body;
        public string flagId;
        public bool read;
        public long sentAtUnixMs;
    }

    [Serializable]
    public class MailInboxResponse
    {
        /// <summary>
        /// unreadCount arrives as its own number rather than being counted from the read flags in
        /// messages.
        /// </summary>
        public int unreadCount;
        public MailMessageDto[] messages;
    }

    [Serializable]
    public class SendMailRequest
    {
        /// <summary>
        /// The recipient is addressed by username, not by account or player id.
        /// </summary>
        public string toUsername;
        public string body;
        public string clientMessageId;
    }

    [Serializable]
    public class MarkMailReadRequest
    {
        /// <summary>
        /// Marks several messages read in one request, using the numeric id rather than messageId.
        /// </summary>
        public long[] ids;
    }

    [Serializable]
    public class PassageRequestRequest
    {
        /// <summary>
        /// Passage requests and answers name the other player by username. In
        /// PassageRespondRequest, grant carries the yes or no answer.
        /// </summary>
        public string username;
    }

    [Serializable]
    public class PassageRespondRequest
    {
        public string username;
        public bool grant;
    }

    [Serializable]
    public class PassageStateResponse
    {
        public string state;
    }

    [Serializable]
    public class FlagResponse
    {
        public string flagId;
        public string ownerPlayerId;
        public string ownerName;
        public bool isMine;
        public double latitude;
        public double longitude;
        public double claimRadiusMeters;
        public string placedAt;
        public bool replayed;
        public int health;
        public int maxHealth;
        public string definitionId;
        public string tier;
        public string accessPolicy;
        /// <summary>
        /// The travel toll, set through TollDialog's 0..1,000,000 crown range.
        /// </summary>
        public long feeCrowns;
        /// <summary>
        /// Burn fields are Unix milliseconds; hpAtBurnStart records health at burnStartedAtUnixMs.
        /// </summary>
        public long burnStartedAtUnixMs;
        public long burnEndsAtUnixMs;
        public int hpAtBurnStart;
        public string name;
    }

    [Serializable]
    public class TravelLocationDto
    {
        /// <summary>
        /// Longitude comes before latitude here, unlike the other DTOs. JsonUtility matches by key
        /// name, so field order has no effect on parsing.
        /// </summary>
        public string locationId;
        public string kind;
        public string name;
        public double longitude;
        public double latitude;
    }

    [Serializable]
    public class TravelLocationsResponse
    {
        public TravelLocationDto[] locations;
    }

    [Serializable]
    public class RecipeCostDto
    {
        /// <summary>
        /// One input of a recipe: quantity is how many of code a single craft costs.
        /// </summary>
        public string code;
        public string displayName;
        public int quantity;
    }

    [Serializable]
    public class RecipeDto
    {
        public string code;
        public string displayName;
        public string outputDefinitionId;
        /// <summary>
        /// One craft yields outputQuantity units of outputDefinitionId.
        /// CraftResponse.quantityGranted reports the granted count.
        /// </summary>
        public int outputQuantity;
        public RecipeCostDto[] costs;
    }

    [Serializable]
    public class RecipesResponse
    {
        public RecipeDto[] recipes;
    }

    [Serializable]
    public class CraftRequest
    {
        /// <summary>
        /// craftId plays the role that requestId plays elsewhere, and it pairs with
        /// CraftResponse.replayed.
        /// </summary>
        public string craftId;
        public string recipeCode;
    }

    [Serializable]
    public class CraftResponse
    {
        public string recipeCode;
        public string outputDefinitionId;
        public string displayName;
        public int quantityGranted;
        public bool replayed;
    }

    [Serializable]
    public class NearbyFlagsResponse
    {
        public double radiusMeters;
        public FlagResponse[] flags;
    }

    [Serializable]
    public class TravelResponse
    {
        public string flagId;
        public double latitude;
        public double longitude;
        public string worldCell;
    }

    [Serializable]
    public class ResourceNodeDto
    {
        public string nodeId;
        public string itemCode;
        public double latitude;
        public double longitude;
        public int remainingYield;
    }

    [Serializable]
    public class NearbyResourcesResponse
    {
        public double radiusMeters;
        public ResourceNodeDto[] nodes;
    }

    [Serializable]
    public class GatherRequest
    {
        /// <summary>
        /// The body holds only the id; the node being gathered is not part of it.
        /// </summary>
        public string requestId;
    }

    [Serializable]
    public class GatherResponse
    {
        public string nodeId;
        public string itemCode;
        public int quantityGained;
        public int remainingYield;
        /// <summary>
        /// totalQuantity is a long, while the per-gather counts are ints.
        /// </summary>
        public long totalQuantity;
        public bool replayed;
    }

    [Serializable]
    public class ItemDto
    {
        public string instanceId;
        public string code;
        public string name;
        public string kind;
        public int baseDamage;
        public int enhancementStep;
        public string displayTier;
        public string equippedSlot;
        /// <summary>
        /// Cost and chance of the next enhancement step, as whole wood units and a percent.
        /// </summary>
        public int nextEnhanceCostWood;
        public int nextEnhanceChancePercent;
    }

    [Serializable]
    public class ItemsResponse
    {
        public ItemDto[] items;
    }

    [Serializable]
    public class EnhanceRequest
    {
        public string requestId;
    }

    [Serializable]
    public class EnhanceResponse
    {
        public string instanceId;
        public bool succeeded;
        public int enhancementStep;
        public string displayTier;
        public int woodCost;
        public long woodRemaining;
        /// <summary>
        /// nextCostWood and nextChancePercent mean the same as ItemDto's nextEnhance fields, for
        /// the step after the one just tried.
        /// </summary>
        public int nextCostWood;
        public int nextChancePercent;
        public bool replayed;
    }

    [Serializable]
    public class EnemyDto
    {
        public string enemyId;
        public string code;
        public int level;
        public double latitude;
        public double longitude;
        public int hp;
        public int maxHp;
        public string state;
    }

    [Serializable]
    public class NearbyEnemiesResponse
    {
        public double radiusMeters;
        public EnemyDto[] enemies;
    }

    [Serializable]
    public class EngageRequest
    {
        public string requestId;
    }

    [Serializable]
    public class EngageResponse
    {
        public string engagementId;
        public string enemyId;
        public bool alreadyEngaged;
        public string attackCode;
        /// <summary>
        /// windupMs is an int in milliseconds. inCombatUntil is a string timestamp, like the field
        /// of the same name on CombatMeResponse.
        /// </summary>
        public int windupMs;
        public int enemyLevel;
        public int enemyHp;
        public int enemyMaxHp;
        public int playerHp;
        public int playerMaxHp;
        public string inCombatUntil;
    }

    [Serializable]
    public class CombatMeResponse
    {
        public int hp;
        public int maxHp;
        public bool inCombat;
        public string inCombatUntil;
        public string engagedEnemyId;
    }

    [Serializable]
    public class SkillDto
    {
        /// <summary>
        /// SkillsPanel renders PlatformSkillDto, whose threshold field is nextLevelXp, not this
        /// type.
        /// </summary>
        public string code;
        public string name;
        public string description;
        public int level;
        public int maxLevel;
        public long xp;
        /// <summary>
        /// XP needed for the next level; atCap marks a skill with no next level.
        /// </summary>
        public long xpForNextLevel;
        public bool atCap;
    }

    [Serializable]
    public class SkillsResponse
    {
        public SkillDto[] skills;
    }

    [Serializable]
    public class MyPermissionsResponse
    {
        /// <summary>
        /// role is a single string, while permissions lists any number of entries.
        /// </summary>
        public string role;
        public string[] permissions;
    }
}
