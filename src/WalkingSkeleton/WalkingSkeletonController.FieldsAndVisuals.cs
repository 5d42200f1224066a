/*
 * Holds the controller's shared state and builds its map visuals in code. Incoming chat, mail,
 * presence, snapshots, object syncs, world events, interaction results, move errors and closes
 * wait in concurrent queues, each item paired with a generation number. Dictionaries keyed by id
 * hold the on-screen visual for each other player, flag, node, enemy, worker and ground item.
 * Sprites are drawn pixel by pixel into runtime textures: a circular marker, one shared white
 * square that the timer and health bars tint, and a dashed walk ring that RebuildWalkRing replaces
 * after freeing the old texture. Floating combat numbers go into a capped list that
 * UpdateFloatingNumbers ages, and BusyView turns server timestamps into a local countdown for the
 * timer bars.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Rallavik.Contracts.Protobuf;
using Rallavik.Contracts.Protobuf.Common.V1;
using Rallavik.Contracts.Protobuf.World.V1;
using UnityEngine;
using UnityEngine.Serialization;
using WalkingSkeleton.Chat;
using WalkingSkeleton.Location;
using WalkingSkeleton.Map;
using WalkingSkeleton.Net;
using Google.Protobuf;
using WalkingSkeleton.NetProblem;
using WalkingSkeleton.Security;
using WalkingSkeleton.Mail;
using WalkingSkeleton.Lifecycle;
using WalkingSkeleton.Travel;

namespace WalkingSkeleton
{
    public sealed partial class WalkingSkeletonController : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs lets values already saved in scenes or prefabs under the old anchor
        /// field names load into these spawn fields.
        /// </summary>
        [Header("Rallavik Platform")]
        [FormerlySerializedAs("anchorLatitude")]
        [SerializeField] private double defaultSpawnLatitude = 40.758;
        [FormerlySerializedAs("anchorLongitude")]
        [SerializeField] private double defaultSpawnLongitude = -73.9855;

        private static readonly TimeSpan FirstSpawnLocationTimeout = TimeSpan.FromSeconds(20);

        private readonly ChatState _chatState = new ChatState();
        /// <summary>
        /// These queues can be filled from any thread and drained from another, and each entry
        /// carries the generation it was queued under alongside its payload.
        /// </summary>
        private readonly ConcurrentQueue<(int generation, ChatMessageFrame message)> _pendingChats = new();

        private readonly MailState _mailState = new MailState();
        private readonly ConcurrentQueue<(int generation, MailMessageFrame message)> _pendingMail = new();
        private readonly ConcurrentQueue<(int generation, PresenceFrame frame)> _pendingPresence = new();
        /// <summary>
        /// Keys compare ordinally and ignore case, so two ids that differ only in letter case share
        /// one entry.
        /// </summary>
        private readonly Dictionary<string, float> _pendingOffline = new(StringComparer.OrdinalIgnoreCase);
        private readonly WorldSessionLifecycle _worldLifecycle = new();
        private readonly RewardReceiptTracker _rewardReceipts = new(256);
        private string _receiptAccountId = "";
        /// <summary>
        /// Starts as an already completed task, so awaiting it before any reconnect has begun
        /// returns at once.
        /// </summary>
        private Task _reconnectTask = Task.CompletedTask;
        private readonly AsyncSingleFlight _relocationGate = new();
        private readonly ConcurrentQueue<(int Generation, EntitySnapshot Snapshot)> _pendingSnapshots = new();
        private readonly ConcurrentQueue<(int Generation, ObjectSync Sync)> _pendingObjectSyncs = new();
        private readonly ConcurrentQueue<(int Generation, WorldEventFrame Event)> _pendingWorldEvents = new();
        private readonly ConcurrentQueue<(int Generation, InteractionResult Result)> _pendingResults = new();
        private readonly ConcurrentQueue<(int Generation, ErrorDetail Error)> _pendingMoveErrors = new();
        private readonly ConcurrentQueue<(int Generation, string Reason)> _pendingCloses = new();
        private readonly AuthoritativeEntryCameraState _entryCameraState = new();
        private readonly Dictionary<string, string> _interactionLabels = new();
        /// <summary>
        /// Holds one pending completion per key, resolved with an accepted flag and a message.
        /// </summary>
        private readonly Dictionary<string, TaskCompletionSource<(bool accepted, string message)>> _interactionWaiters = new();
        private readonly Dictionary<string, int> _pendingCollects = new();
        private readonly Dictionary<string, string> _objectCells = new();

        private readonly MarkerMotion _selfMotion = new();
        /// <summary>
        /// Distances are in meters; walkRadiusMeters also sets the walk ring's size and, through
        /// its circumference, how many dashes it gets.
        /// </summary>
        [SerializeField] private double gatherRangeMeters = 30;
        [SerializeField] private double attackRangeMeters = 25;
        [SerializeField] private double walkRadiusMeters = 120;
        [SerializeField] private double panLimitMeters = 600;
        [SerializeField] private float walkPresentationMetersPerSecond = 150f;
        [SerializeField] private float markerLerpSpeed = 4f;
        [SerializeField] private Color walkRingColor = new Color(0.17f, 0.20f, 0.30f);
        private int _menuDismissedFrame = -1;
        private int _cameraLeashResumeAfterFrame = -1;

        private readonly Dictionary<string, OtherPlayer> _others = new();
        private readonly Dictionary<string, FlagVisual> _flags = new();
        private readonly Dictionary<string, NodeVisual> _nodes = new();
        private readonly Dictionary<string, EnemyVisual> _enemies = new();
        private readonly Dictionary<string, WorkerVisual> _workers = new();
        private readonly Dictionary<string, GroundItemVisual> _groundItems = new();
        private readonly List<FloatingNumber> _floatingNumbers = new();
        private readonly BusyView _selfBusy = new();

        /// <summary>
        /// A value of -1 means health is not known yet; RenderHealthBar hides any bar whose maximum
        /// is zero or below, so a -1 maximum never shows one.
        /// </summary>
        private int _playerHp = -1;
        private int _playerMaxHp = -1;
        private int _xpMilestone = 1;
        private int _xpMaxMilestone = 200;
        private int _xpCurveBaseXp = 100;
        private double _xpCurveGrowth = 2.2;
        /// <summary>
        /// MinValue places the end of combat in the past from the start.
        /// </summary>
        private DateTimeOffset _inCombatUntil = DateTimeOffset.MinValue;
        private string _weaponLabel = "unarmed";
        private string _selfPlayerId = "";
        private string _selfAccountId = "";
        private string _status = "starting...";

        /// <summary>
        /// Draws a filled disc with a white rim into a new texture and wraps it in a sprite on a
        /// fresh GameObject.
        /// </summary>
        private static Transform CreateMarker(Color color, int sortingOrder)
        {
            // With size 64 the radius is 31 and the centre 32: pixels farther than 31 from the
            // centre are transparent, those from 25 to 31 form a 6-texel white rim, and the rest
            // take the given colour.
            const int size = 64;
            var tex = new Texture2D(size, size, TextureFormat.RGBA32, false);
            float radius = size / 2f - 1f;
            float center = size / 2f;
            for (int x = 0; x < size; x++)
                for (int y = 0; y < size; y++)
                {
                    float d = Mathf.Sqrt((x - center) * (x - center) + (y - center) * (y - center));
                    tex.SetPixel(x, y, d > radius ? Color.clear
                        : (d > radius - 6f ? Color.white : color));
                }
            tex.Apply();

            var go = new GameObject("PlayerMarker");
            var sr = go.AddComponent<SpriteRenderer>();
            // Setting pixelsPerUnit to the texture size makes the sprite one world unit across, so
            // the 0.22 scale below makes the marker 0.22 units wide.
            sr.sprite = Sprite.Create(tex, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f), size);
            sr.sortingOrder = sortingOrder;
            go.transform.localScale = Vector3.one * 0.22f;
            return go.transform;
        }

        /// <summary>
        /// The label is parented with local offsets, so it follows and scales with its marker,
        /// sitting 0.75 marker units above its centre with a lower-centre anchor so the text grows
        /// upward.
        /// </summary>
        private static TextMesh CreateLevelLabel(Transform marker)
        {
            var go = new GameObject("Level");
            go.transform.SetParent(marker, false);
            go.transform.localPosition = new Vector3(0f, 0.75f, 0f);
            var text = go.AddComponent<TextMesh>();
            text.font = Resources.GetBuiltinResource<Font>("LegacyRuntime.ttf");
            // The TextMesh draws through this MeshRenderer, which needs the font's own material to
            // sample the glyph atlas.
            go.GetComponent<MeshRenderer>().material = text.font.material;
            text.fontSize = 48;
            text.characterSize = 0.12f;
            text.anchor = TextAnchor.LowerCenter;
            text.alignment = TextAlignment.Center;
            text.color = Color.white;
            go.GetComponent<MeshRenderer>().sortingOrder = 11;
            return text;
        }

        private static Sprite SolidRectSprite()
        {
            // The 4x4 white texture is created once and cached in the static _solidRect; every bar
            // tints this same sprite through its renderer colour, so destroying it would blank all
            // of them.
            if (_solidRect != null) return _solidRect;
            const int size = 4;
            var tex = new Texture2D(size, size, TextureFormat.RGBA32, false);
            var pixels = new Color32[size * size];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(255, 255, 255, 255);
            tex.SetPixels32(pixels);
            tex.Apply();
            // A pixelsPerUnit of 4 on a 4-texel texture gives a one-unit square that each user
            // sizes with localScale.
            _solidRect = Sprite.Create(tex, new Rect(0, 0, size, size),
                new Vector2(0.5f, 0.5f), size);
            return _solidRect;
        }

        // The own attack uses the equipped item's sprite and a projectile visual for
        // projectile weapons; without a weapon no sprite is passed.
        private void PlayAttackVisual(bool selfAttacking, Vector3 attacker, Vector3 defender)
        {
            // Built on the first attack and reused afterwards.
            _combatVisuals ??= new CombatVisuals(transform);
            var isProjectile = false;
            Sprite weaponSprite = null;
            // Only the player's own attacks look up the equipped item; if the catalog or the
            // definition is null, the null-conditional chain leaves isProjectile false and
            // ItemSpriteFor gets a null art hash.
            if (selfAttacking && !string.IsNullOrEmpty(_equippedDefinitionId))
            {
                var definition = _contentCatalog?.ItemDetail(_equippedDefinitionId);
                isProjectile = definition?.behaviorType == "projectile_weapon";
                weaponSprite = ItemSpriteFor(_equippedDefinitionId, definition?.artHash);
            }
            _combatVisuals.Play(isProjectile, attacker, defender, weaponSprite, SolidRectSprite());
        }

        private void SpawnCombatNumber(string text, Color color, Vector3 worldPos)
        {
            // New numbers are appended, so index 0 is always the oldest; at the cap it is
            // destroyed and removed first, which keeps the count at MaxFloatingNumbers.
            if (_floatingNumbers.Count >= MaxFloatingNumbers)
            {
                // The null check skips an object already destroyed elsewhere, which Unity reports
                // as null.
                if (_floatingNumbers[0].Go != null) Destroy(_floatingNumbers[0].Go);
                _floatingNumbers.RemoveAt(0);
            }
            // Overlapping numbers stay individually readable when they jitter a little.
            var jitter = UnityEngine.Random.Range(-0.06f, 0.06f);
            var go = new GameObject("CombatNumber");
            go.transform.position = worldPos + new Vector3(jitter, CombatNumberHeadOffset, 0f);
            // Drawn as a dark shadow text behind the coloured one (TextMesh has no
            // outline) so the number reads at a glance over busy map art.
            var shadowRenderer = MakeNumberText(go.transform, text,
                new Color(0f, 0f, 0f, 0.85f), 16, new Vector3(0.012f, -0.012f, 0f));
            // Sorting order 17 keeps the coloured text above its shadow at 16, and the shadow sits
            // 0.012 units right and down.
            var mainRenderer = MakeNumberText(go.transform, text, color, 17, Vector3.zero);
            // SpawnedAt uses unscaled time to match UpdateFloatingNumbers, so a number's age
            // ignores Time.timeScale.
            _floatingNumbers.Add(new FloatingNumber
            {
                Go = go,
                Main = mainRenderer,
                Shadow = shadowRenderer,
                BaseColor = color,
                SpawnedAt = Time.unscaledTime
            });
        }

        /// <summary>
        /// Builds one child TextMesh and returns its renderer; SetTextAlpha later reaches the
        /// TextMesh through that same object.
        /// </summary>
        private static MeshRenderer MakeNumberText(Transform parent, string text, Color color,
            int sortingOrder, Vector3 localOffset)
        {
            var go = new GameObject("Text");
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localOffset;
            var textMesh = go.AddComponent<TextMesh>();
            textMesh.font = Resources.GetBuiltinResource<Font>("LegacyRuntime.ttf");
            var meshRenderer = go.GetComponent<MeshRenderer>();
            meshRenderer.material = textMesh.font.material;
            textMesh.fontSize = 48;
            textMesh.fontStyle = FontStyle.Bold;
            textMesh.characterSize = 0.05f;
            textMesh.anchor = TextAnchor.MiddleCenter;
            textMesh.alignment = TextAlignment.Center;
            textMesh.text = text;
            textMesh.color = color;
            meshRenderer.sortingOrder = sortingOrder;
            return meshRenderer;
        }

        /// <summary>
        /// Walks the list backwards so RemoveAt(i) only shifts entries that have already been
        /// visited.
        /// </summary>
        private void UpdateFloatingNumbers()
        {
            if (_floatingNumbers.Count == 0) return;
            var now = Time.unscaledTime;
            for (int i = _floatingNumbers.Count - 1; i >= 0; i--)
            {
                var floater = _floatingNumbers[i];
                // t is the fraction of CombatNumberLifetime that has passed; once it reaches 1, or
                // the object is gone, the entry is destroyed and dropped.
                float t = (now - floater.SpawnedAt) / CombatNumberLifetime;
                if (t >= 1f || floater.Go == null)
                {
                    if (floater.Go != null) Destroy(floater.Go);
                    _floatingNumbers.RemoveAt(i);
                    continue;
                }
                // The rise uses the scaled Time.deltaTime, while the fade follows unscaled time.
                floater.Go.transform.position += Vector3.up * (CombatNumberRise * Time.deltaTime);
                // Hold full opacity for the first half, then fade out.
                float alpha = t < 0.5f ? 1f : Mathf.InverseLerp(1f, 0.5f, t);
                // For example, t = 0.75 gives InverseLerp(1, 0.5, 0.75) = 0.5 and t = 0.9 gives
                // 0.2; the shadow keeps its 0.85 share of that alpha.
                SetTextAlpha(floater.Main, floater.BaseColor, alpha);
                SetTextAlpha(floater.Shadow, Color.black, alpha * 0.85f);
            }
        }

        /// <summary>
        /// The colour is rebuilt from the stored base each frame, so repeated fades set alpha
        /// directly instead of compounding.
        /// </summary>
        private static void SetTextAlpha(MeshRenderer renderer, Color baseColor, float alpha)
        {
            var textMesh = renderer != null ? renderer.GetComponent<TextMesh>() : null;
            if (textMesh != null)
                textMesh.color = new Color(baseColor.r, baseColor.g, baseColor.b, alpha);
        }

        /// <summary>
        /// Checks the player's own id first, then enemies, workers and other players; the first
        /// match wins, and an unknown id returns null.
        /// </summary>
        private Transform MarkerFor(string entityId)
        {
            if (entityId == _selfPlayerId) return _selfMarker;
            if (_enemies.TryGetValue(entityId, out var enemy)) return enemy.Marker;
            if (_workers.TryGetValue(entityId, out var worker)) return worker.Marker;
            if (_others.TryGetValue(entityId, out var other)) return other.Marker;
            return null;
        }

        /// <summary>
        /// These carry the same RGB values as HealthBarLow and HealthBarFull below.
        /// </summary>
        private static readonly Color DamageRed = new Color(0.851f, 0.325f, 0.310f);
        private static readonly Color HealGreen = new Color(0.349f, 0.780f, 0.400f);

        /// <summary>
        /// Lays out the same way as the health bar: a dark back 0.95 units above the marker, a fill
        /// hung from a left-edge pivot and a centred text line, with the root left inactive.
        /// </summary>
        private static TimerBarVisual CreateTimerBar(Transform marker)
        {
            var root = new GameObject("TimerBar");
            root.transform.SetParent(marker, false);
            root.transform.localPosition = new Vector3(0f, 0.95f, 0f);
            var back = new GameObject("Back");
            back.transform.SetParent(root.transform, false);
            back.transform.localScale = new Vector3(0.9f, 0.16f, 1f);
            var backRenderer = back.AddComponent<SpriteRenderer>();
            backRenderer.sprite = SolidRectSprite();
            backRenderer.color = new Color(0.02f, 0.03f, 0.07f, 0.72f);
            backRenderer.sortingOrder = 13;
            var pivot = new GameObject("FillPivot");
            pivot.transform.SetParent(root.transform, false);
            pivot.transform.localPosition = new Vector3(-0.43f, 0f, 0f);
            var fill = new GameObject("Fill");
            fill.transform.SetParent(pivot.transform, false);
            var fillRenderer = fill.AddComponent<SpriteRenderer>();
            fillRenderer.sprite = SolidRectSprite();
            fillRenderer.color = new Color(0.25f, 0.55f, 1f, 0.95f); // blue = busy
            fillRenderer.sortingOrder = 14;
            fill.transform.localScale = new Vector3(0.86f, 0.12f, 1f);
            fill.transform.localPosition = new Vector3(0.43f, 0f, 0f);
            var secondsObject = new GameObject("Seconds");
            secondsObject.transform.SetParent(root.transform, false);
            secondsObject.transform.localPosition = new Vector3(0f, -0.015f, 0f);
            var seconds = secondsObject.AddComponent<TextMesh>();
            seconds.font = Resources.GetBuiltinResource<Font>("LegacyRuntime.ttf");
            secondsObject.GetComponent<MeshRenderer>().material = seconds.font.material;
            seconds.fontSize = 48;
            seconds.characterSize = 0.055f;
            seconds.anchor = TextAnchor.MiddleCenter;
            seconds.alignment = TextAlignment.Center;
            seconds.color = Color.white;
            secondsObject.GetComponent<MeshRenderer>().sortingOrder = 15;
            root.SetActive(false);
            // Fill is the pivot rather than the fill object. The fill spans the pivot's local 0 to
            // 0.86, which is -0.43 to 0.43 across the bar, so scaling the pivot in x shrinks the
            // bar toward its left edge.
            return new TimerBarVisual { Root = root, Fill = pivot.transform, Seconds = seconds };
        }

        /// <summary>
        /// The ref parameter writes a lazily created bar back into the caller's field, so the bar
        /// is built the first time a countdown needs showing and reused after that.
        /// </summary>
        private static void RenderTimerBar(ref TimerBarVisual bar, Transform marker, BusyView busy)
        {
            var remaining = busy.Active ? busy.Remaining : 0d;
            // A missing marker, an inactive busy state or a remaining time of zero or less each
            // hide an existing bar, and a bar that was never built stays null.
            if (marker == null || !busy.Active || remaining <= 0)
            {
                bar?.SetVisible(false);
                return;
            }
            if (bar == null) bar = CreateTimerBar(marker);
            bar.SetVisible(true);
            bar.Render(remaining, busy.TotalSeconds);
        }

        // World-space health bar above a marker. Built lazily and only ever visible
        // while an entity is below full health, so the steady state costs nothing —
        // no extra sprites, no extra draw calls.
        private static readonly Color HealthBarFull = new Color(0.349f, 0.780f, 0.400f);
        private static readonly Color HealthBarLow = new Color(0.851f, 0.325f, 0.310f);

        /// <summary>
        /// Built like the timer bar, but it also returns the fill's renderer as FillRenderer,
        /// starting in HealthBarFull.
        /// </summary>
        private static HealthBarVisual CreateHealthBar(Transform marker)
        {
            var root = new GameObject("HealthBar");
            root.transform.SetParent(marker, false);
            root.transform.localPosition = new Vector3(0f, 0.95f, 0f);
            var back = new GameObject("Back");
            back.transform.SetParent(root.transform, false);
            back.transform.localScale = new Vector3(0.9f, 0.16f, 1f);
            var backRenderer = back.AddComponent<SpriteRenderer>();
            backRenderer.sprite = SolidRectSprite();
            backRenderer.color = new Color(0.02f, 0.03f, 0.07f, 0.72f);
            backRenderer.sortingOrder = 13;
            var pivot = new GameObject("FillPivot");
            pivot.transform.SetParent(root.transform, false);
            pivot.transform.localPosition = new Vector3(-0.43f, 0f, 0f);
            var fill = new GameObject("Fill");
            fill.transform.SetParent(pivot.transform, false);
            var fillRenderer = fill.AddComponent<SpriteRenderer>();
            fillRenderer.sprite = SolidRectSprite();
            fillRenderer.color = HealthBarFull;
            fillRenderer.sortingOrder = 14;
            // The 0.86-wide fill hangs off a pivot at the bar's left edge, so it scales from there.
            fill.transform.localScale = new Vector3(0.86f, 0.12f, 1f);
            fill.transform.localPosition = new Vector3(0.43f, 0f, 0f);
            var valueObject = new GameObject("Value");
            valueObject.transform.SetParent(root.transform, false);
            valueObject.transform.localPosition = new Vector3(0f, -0.015f, 0f);
            var value = valueObject.AddComponent<TextMesh>();
            value.font = Resources.GetBuiltinResource<Font>("LegacyRuntime.ttf");
            valueObject.GetComponent<MeshRenderer>().material = value.font.material;
            value.fontSize = 48;
            value.characterSize = 0.05f;
            value.anchor = TextAnchor.MiddleCenter;
            value.alignment = TextAlignment.Center;
            value.color = Color.white;
            valueObject.GetComponent<MeshRenderer>().sortingOrder = 15;
            root.SetActive(false);
            return new HealthBarVisual
            {
                Root = root,
                Fill = pivot.transform,
                FillRenderer = fillRenderer,
                Value = value
            };
        }

        /// <summary>
        /// Shows only when 0 &lt; hp &lt; maxHp: 40 of 100 shows a bar, while 100 of 100, 0 of 100
        /// or any maximum at or below zero hides it.
        /// </summary>
        private static void RenderHealthBar(ref HealthBarVisual bar, Transform marker, int hp, int maxHp)
        {
            if (marker == null || maxHp <= 0 || hp <= 0 || hp >= maxHp)
            {
                bar?.SetVisible(false);
                return;
            }
            if (bar == null) bar = CreateHealthBar(marker);
            bar.SetVisible(true);
            bar.Render(hp, maxHp);
        }

        // World-space dashed walk ring around the player: roughly how far it can go on foot.
        private Transform BuildWalkRing(double radiusMeters)
        {
            // The ring's diameter in world units, converted from meters at the current roaming
            // latitude.
            float diameterUnits = 2f * (float)map.MetersToWorldUnits(radiusMeters, _roamLat);
            var camera = Camera.main;
            // Screen pixels per world unit; a fixed guess without an orthographic camera.
            float pixelsPerUnit = camera != null && camera.orthographicSize > 0f
                ? Screen.height / (2f * camera.orthographicSize)
                : 160f;
            // Band width in texels that keeps the ring about six screen pixels thick.
            float bandTexels = Mathf.Max(3.5f, RingBandScreenPx * RingTextureSize / Mathf.Max(1f, diameterUnits * pixelsPerUnit));
            // The circumference divided by RingDashPeriodMeters, rounded and clamped to 16 to 96,
            // so a tiny radius still gets 16 dashes.
            int dashCount = Mathf.Clamp(Mathf.RoundToInt((float)(2.0 * Math.PI * radiusMeters / RingDashPeriodMeters)), 16, 96);
            var tex = new Texture2D(RingTextureSize, RingTextureSize, TextureFormat.RGBA32, false);
            // A new Color32 array is all zeros, which is fully transparent, so every pixel the
            // loop skips stays clear.
            var pixels = new Color32[RingTextureSize * RingTextureSize];
            float center = (RingTextureSize - 1) / 2f;
            float halfBand = bandTexels / 2f;
            // Sets the band's outer edge 3 texels inside the texture edge, so its feathering is
            // not clipped.
            float ringRadius = RingTextureSize / 2f - 3f - halfBand;
            // The outline is 30% of the band width, held between 1.2 and 3 texels.
            float outlineTexels = Mathf.Clamp(bandTexels * 0.3f, 1.2f, 3f);
            // Half of one dash period in radians, which splits the full circle into 2 × dashCount
            // alternating slots and gives exactly dashCount dashes.
            float slotAngle = Mathf.PI / dashCount;
            for (int y = 0; y < RingTextureSize; y++)
            {
                int row = y * RingTextureSize;
                for (int x = 0; x < RingTextureSize; x++)
                {
                    float dx = x - center;
                    float dy = y - center;
                    float d = Mathf.Sqrt(dx * dx + dy * dy);
                    // Distance inside the band, negative outside it.
                    float bandInside = halfBand - Mathf.Abs(d - ringRadius);
                    // Pixels farther outside the band than the feather width can never become
                    // visible, so they are skipped.
                    if (bandInside < -RingFeatherTexPx) continue;
                    // Atan2 returns -π to π, and the shift makes it 0 to 2π, so slot runs from 0
                    // up to 2 × dashCount.
                    float slot = (Mathf.Atan2(dy, dx) + Mathf.PI) / slotAngle;
                    int slotIndex = (int)slot;
                    // The angle to the nearer slot boundary times the radius d gives an arc length
                    // in texels, so dash ends feather over the same width as the band's edges.
                    float slotEdge = Mathf.Min(slot - slotIndex, slotIndex + 1f - slot) * slotAngle * d;
                    // Even slots are dashes, odd slots gaps.
                    float dashInside = slotIndex % 2 == 0 ? slotEdge : -slotEdge;
                    // Each factor is 0.5 exactly on an edge and reaches 1 half a feather width
                    // inside; their product is capped at 0.95 opacity.
                    float alpha = Mathf.Clamp01(0.5f + bandInside / RingFeatherTexPx)
                        * Mathf.Clamp01(0.5f + dashInside / RingFeatherTexPx) * 0.95f;
                    if (alpha < 0.01f) continue;
                    // The distance to the nearest edge of either the band or the dash.
                    float inside = Mathf.Min(bandInside, dashInside);
                    // Darker outline along the dash edges.
                    float outline = Mathf.Clamp01((outlineTexels - inside) / RingFeatherTexPx);
                    // The shade runs from 255 deep inside a dash down to 100 within outlineTexels
                    // of an edge.
                    byte shade = (byte)Mathf.RoundToInt(Mathf.Lerp(255f, 100f, outline));
                    pixels[row + x] = new Color32(shade, shade, shade, (byte)Mathf.RoundToInt(alpha * 255f));
                }
            }
            tex.SetPixels32(pixels);
            tex.Apply();
            var go = new GameObject("WalkRing");
            var sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = Sprite.Create(tex, new Rect(0, 0, RingTextureSize, RingTextureSize),
                new Vector2(0.5f, 0.5f), RingTextureSize);
            sr.sortingOrder = 2;
            // Records the radius the ring was built for; DestroyWalkRing resets it to 0.
            _walkRingBuiltForRadius = radiusMeters;
            return go.transform;
        }

        /// <summary>
        /// Always frees the old ring first, then places the new one at _roamLat and _roamLon.
        /// </summary>
        private void RebuildWalkRing()
        {
            DestroyWalkRing();
            _walkRing = BuildWalkRing(walkRadiusMeters);
            _walkRing.position = map.GeoToWorldPosition(_roamLat, _roamLon);
            _walkRingRenderer = _walkRing.GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Does nothing when no ring exists. The texture and sprite were created at runtime and are
        /// not freed by destroying the GameObject, so both are destroyed explicitly first.
        /// </summary>
        private void DestroyWalkRing()
        {
            if (_walkRing == null) return;
            var sprite = _walkRingRenderer != null ? _walkRingRenderer.sprite : null;
            if (sprite != null)
            {
                Destroy(sprite.texture);
                Destroy(sprite);
            }
            Destroy(_walkRing.gameObject);
            _walkRing = null;
            _walkRingRenderer = null;
            _walkRingBuiltForRadius = 0;
        }

        /// <summary>
        /// Cuts the message to at most 160 characters; the message must not be null.
        /// </summary>
        private static string Short(string message)
        {
            return message.Length <= 160 ? message : message.Substring(0, 160);
        }

        /// <summary>
        /// Uses PlayerMessage from a GameApiException and falls back to Message for any other
        /// exception, or when PlayerMessage is null.
        /// </summary>
        private static string PlayerText(Exception ex)
        {
            return (ex as GameApiException)?.PlayerMessage ?? ex.Message;
        }

        /// <summary>
        /// The enhance-available flag is true only when an item instance is equipped and the next
        /// enhance cost is above zero.
        /// </summary>
        internal HudState GetHudState()
        {
            return new HudState(_ready, _status, _woodTotal, _weaponLabel, _playerHp, _playerMaxHp,
                IsInCombatNow, _nextEnhanceCost, _nextEnhanceChance,
                !string.IsNullOrEmpty(_equippedInstanceId) && _nextEnhanceCost > 0,
                _crowns, _xpMilestone, _xpIntoMilestone, _xpForNextMilestone, _carriedGrams, _capacityGrams);
        }

        internal void RequestEnhance()
        {
            EnhanceWeapon();
        }

        internal void SetStatus(string status)
        {
            _status = status;
        }

        internal Task RefreshEquipmentAsync()
        {
            // Returns the refresh task unawaited, so callers observe its completion and any fault.
            return RefreshPlatformItemsAsync(0);
        }

        /// <summary>
        /// Target is meaningful only while HasTarget is set, and UnitsPerSecond holds the speed for
        /// that move.
        /// </summary>
        private sealed class MarkerMotion
        {
            public Vector3 Target;
            public float UnitsPerSecond;
            public bool HasTarget;
        }

        private sealed class OtherPlayer
        {
            public Transform Marker;
            public string Name = "";
            public double Latitude;
            public double Longitude;
            public float LastSeenAt;
            public readonly MarkerMotion Motion = new();
            public readonly BusyView Busy = new();
            public TimerBarVisual TimerBar;
        }

        private sealed class NodeVisual
        {
            public string NodeId;
            public string DefinitionCode = "";
            public string RespawnMode = "";
            public Transform Marker;
            public SpriteRenderer Renderer;
            public double Latitude;
            public double Longitude;
            public int RemainingYield;
            public float LastSeenAt;
            public int Capacity;
            public long GatherableAtUnixMs;
            public bool ArtApplied;
        }

        // A server-reported "busy until this instant", anchored to the local clock
        // when it arrives so the countdown keeps running smoothly between updates.
        private sealed class BusyView
        {
            public bool Active;
            public double RemainingAtAnchor;
            public float AnchorLocal;
            public double TotalSeconds;

            public void Apply(BusyState busy, long serverNowMs)
            {
                // A null state marks the view inactive and leaves its other fields as they were.
                if (busy == null) { Active = false; return; }
                Apply(busy.StartedAtUnixMs, busy.EndsAtUnixMs, serverNowMs);
            }

            public void Apply(long startedAtUnixMs, long endsAtUnixMs, long serverNowMs)
            {
                // Active only when an end time is set above zero and is still ahead of the server
                // clock; otherwise it returns before touching the anchor fields.
                Active = endsAtUnixMs > 0 && endsAtUnixMs > serverNowMs;
                if (!Active) return;
                // For example, an end 5000 ms after the server's now gives 5.0 seconds, and two
                // local seconds later Remaining reads 3.0.
                RemainingAtAnchor = (endsAtUnixMs - serverNowMs) / 1000.0;
                // The 0.001-second floor keeps TotalSeconds positive when the start equals or
                // passes the end.
                TotalSeconds = Math.Max(0.001, (endsAtUnixMs - startedAtUnixMs) / 1000.0);
                AnchorLocal = Time.unscaledTime;
            }

            /// <summary>
            /// Keeps falling below zero once the countdown ends; RenderTimerBar hides the bar at
            /// zero or less.
            /// </summary>
            public double Remaining => RemainingAtAnchor - (Time.unscaledTime - AnchorLocal);
        }
    }
}
