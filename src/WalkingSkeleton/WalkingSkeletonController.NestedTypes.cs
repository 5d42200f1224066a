/*
 * Holds the controller's nested data types and two small members. CurrentHud gives a HUD snapshot
 * only once _ready is set. DoRename closes the dialog and starts the flag rename without waiting
 * for it. The visual classes are mutable records that pair server data (ids, coordinates, health,
 * owner) with the Unity objects drawn for them, and the two bar classes turn numbers into a fill
 * scale and a label. FlagVisual works out a burning flag's health from server time, so its bar can
 * drain between server updates.
 */
using System;
using UnityEngine;
using WalkingSkeleton.Net;

namespace WalkingSkeleton
{
    public sealed partial class WalkingSkeletonController : MonoBehaviour
    {
        /// <summary>The last HUD snapshot, or null before the world is ready.</summary>
        internal HudState? CurrentHud => _ready ? GetHudState() : null;

        // Closes the rename dialog and sends the name; an empty name clears the custom name.
        private void DoRename(FlagVisual flag, string name)
        {
            // The dialog closes before the request starts, so it is gone even if the rename later
            // fails.
            _ui.Dialogs.Close();
            // The returned task is discarded, so DoRename returns at once and neither waits for
            // nor sees the rename's outcome.
            _ = PlatformRenameFlagAsync(flag, name);
        }

        /// <summary>
        /// Connected and Refused end a reconnect loop, Cancelled means a newer attempt superseded
        /// this one, and RetryableFailure starts or continues the reconnect loop.
        /// </summary>
        private enum WorldEntryResult
        {
            Connected,
            Refused,
            Cancelled,
            RetryableFailure
        }

        /// <summary>A snapshot of what the HUD shows. A Hp of -1 means not yet reported.</summary>
        internal readonly struct HudState
        {
            /// <summary>
            /// Takes every shown value except RealmName in one call, so a snapshot is built whole
            /// and cannot change afterwards.
            /// </summary>
            public HudState(bool ready, string status, long wood, string weaponLabel, int hp, int maxHp,
                bool inCombat, int nextEnhanceCost, int nextEnhanceChancePercent, bool canEnhance,
                long crowns, int xpMilestone, long xpIntoMilestone, long xpForNextMilestone,
                long carriedGrams, long capacityGrams)
            {
                Ready = ready;
                Status = status;
                Wood = wood;
                WeaponLabel = weaponLabel;
                Hp = hp;
                MaxHp = maxHp;
                InCombat = inCombat;
                NextEnhanceCost = nextEnhanceCost;
                NextEnhanceChancePercent = nextEnhanceChancePercent;
                CanEnhance = canEnhance;
                Crowns = crowns;
                XpMilestone = xpMilestone;
                XpIntoMilestone = xpIntoMilestone;
                XpForNextMilestone = xpForNextMilestone;
                CarriedGrams = carriedGrams;
                CapacityGrams = capacityGrams;
                // This constructor always leaves RealmName null, and the property has no setter,
                // so every HudState built here reports the realm as unknown.
                RealmName = null;
            }

            public bool Ready { get; }
            public string Status { get; }
            public long Wood { get; }
            public string WeaponLabel { get; }
            public int Hp { get; }
            public int MaxHp { get; }
            public bool InCombat { get; }
            public int NextEnhanceCost { get; }
            public int NextEnhanceChancePercent { get; }
            public bool CanEnhance { get; }
            public long Crowns { get; }
            public int XpMilestone { get; }
            public long XpIntoMilestone { get; }
            public long XpForNextMilestone { get; }
            public long CarriedGrams { get; }
            public long CapacityGrams { get; }
            /// <summary>Null or empty when unknown; the Character panel then asks the anchor.</summary>
            public string RealmName { get; }
        }

        /// <summary>One thing a map tap could mean, nearest first.</summary>
        private readonly struct TapCandidate
        {
            public TapCandidate(string label, double meters, Action open)
            {
                Label = label;
                Meters = meters;
                Open = open;
            }

            public string Label { get; }
            public double Meters { get; }
            public Action Open { get; }
        }

        // One planted flag; its data fields copy FlagResponse.
        private sealed class FlagVisual
        {
            public string FlagId;
            public string OwnerPlayerId;
            public bool IsMine;
            public Transform Pole;
            public string OwnerName;
            public double Latitude;
            public double Longitude;
            public double ClaimRadiusMeters;
            public int Health;
            public int MaxHealth;
            /// <summary>
            /// Defaults to empty rather than null, so comparisons on it need no null check.
            /// </summary>
            public string DefinitionId = "";
            public string Tier;
            public string AccessPolicy;
            public long FeeCrowns;
            public long BurnStartedAtUnixMs;
            public long BurnEndsAtUnixMs;
            public int HpAtBurnStart;
            public string Name;
            public float LastSeenAt;
            public HealthBarVisual HealthBar;
            public TimerBarVisual BurnBar;
            public BusyView BurnBusy;

            /// <summary>
            /// Uses the same ServerClock time that callers can pass to CurrentHealth, so "burning"
            /// and "health still draining" agree.
            /// </summary>
            public bool IsBurning => BurnEndsAtUnixMs > ServerClock.NowUnixMs;

            /// <summary>
            /// While burning, health falls evenly from HpAtBurnStart at the burn's start to 0 at its
            /// end; otherwise it is the last reported Health.
            /// </summary>
            public int CurrentHealth(long serverNowMs)
            {
                // Once the burn has ended, including a flag whose burn fields were never set, the
                // last reported Health is used.
                if (BurnEndsAtUnixMs <= serverNowMs) return Health;
                // The floor of 1 ms avoids dividing by zero when the start and end are equal or
                // the start comes after the end.
                double total = Math.Max(1, BurnEndsAtUnixMs - BurnStartedAtUnixMs);
                // The cap at 1 keeps health at HpAtBurnStart when the current time is before the
                // recorded start. For a start of 0, an end of 60000 and a current time of 45000,
                // left is 15000 / 60000 = 0.25.
                double left = Math.Min(1d, (BurnEndsAtUnixMs - serverNowMs) / total);
                // Rounding up means the bar drops to 0 only at the end itself. With 100 HP at the
                // start, 0.25 left gives 25, and 1 ms before the end still gives 1.
                return (int)Math.Ceiling(HpAtBurnStart * left);
            }
        }

        // A server enemy, guard or shopkeeper.
        private sealed class EnemyVisual
        {
            public string EnemyId;
            public Transform Marker;
            public float MarkerScale;
            public double Latitude;
            public double Longitude;
            public int Level;
            /// <summary>
            /// Empty-string defaults let a marker be matched on these codes before the server has
            /// filled them in.
            /// </summary>
            public string DefinitionCode = "";
            public string Behavior = "";
            public string ShopCode = "";
            public string OwnerAccountId = "";
            public int Hp;
            public int MaxHp;
            public float LastSeenAt;
            public HealthBarVisual HealthBar;
        }

        private sealed class WorkerVisual
        {
            public string WorkerId;
            public Transform Marker;
            public TextMesh Label;
            public double Latitude;
            public double Longitude;
            public string Activity = "";
            public int Carrying;
            public int Capacity;
            public string OwnerAccountId = "";
            public int Hp;
            public int MaxHp;
            public float LastSeenAt;
            public HealthBarVisual HealthBar;
        }

        // A dropped pile: "currency", "stack", or otherwise an item.
        private sealed class GroundItemVisual
        {
            public string ObjectId;
            public Transform Marker;
            public SpriteRenderer Renderer;
            public double Latitude;
            public double Longitude;
            public string Kind = "";
            public string ItemInstanceId = "";
            public string DefinitionId = "";
            public string Currency = "";
            public long Quantity;
            public bool ArtApplied;
        }

        private sealed class FloatingNumber
        {
            public GameObject Go;
            public MeshRenderer Main;
            public MeshRenderer Shadow;
            public Color BaseColor;
            public float SpawnedAt;
        }

        // The busy strip above a marker; Fill hangs off a pivot at the bar's left edge.
        private sealed class TimerBarVisual
        {
            public GameObject Root;
            public Transform Fill;
            public TextMesh Seconds;

            public void SetVisible(bool visible) => Root.SetActive(visible);

            public void Render(double remainingSeconds, double totalSeconds)
            {
                // Remaining time above the total fills the bar fully, and below zero empties it.
                // For 12.3 s left of 30 s the fill is 0.41.
                float fraction = Mathf.Clamp01((float)(remainingSeconds / totalSeconds));
                Fill.localScale = new Vector3(fraction, 1f, 1f);
                // The label rounds up, so 12.3 s shows "13s" and 0.2 s still shows "1s".
                Seconds.text = Mathf.CeilToInt((float)remainingSeconds) + "s";
            }
        }

        private sealed class HealthBarVisual
        {
            public GameObject Root;
            public Transform Fill;
            public SpriteRenderer FillRenderer;
            public TextMesh Value;

            public void SetVisible(bool visible) => Root.SetActive(visible);

            public void Render(int hp, int maxHp)
            {
                // hp is cast to float before dividing, so 25 of 40 gives 0.625 rather than integer
                // 0. An hp above maxHp fills the bar fully, while the label still shows the raw
                // numbers, such as "45/40".
                float fraction = Mathf.Clamp01((float)hp / maxHp);
                Fill.localScale = new Vector3(fraction, 1f, 1f);
                // The fill colour switches to HealthBarLow once the fraction is at or below
                // HealthBarLowFraction.
                FillRenderer.color = fraction <= HealthBarLowFraction ? HealthBarLow : HealthBarFull;
                Value.text = hp + "/" + maxHp;
            }
        }
    }
}
