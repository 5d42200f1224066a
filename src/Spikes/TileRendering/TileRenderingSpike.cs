/*
 * Shows a pannable, zoomable map of raster tiles as sprites under an orthographic camera, and
 * turns mouse, keyboard and touch input into pans, zoom steps and geo taps. World space is tile
 * space at the current zoom, offset by an origin tile coordinate and flipped in y, so one tile
 * spans one world unit. CenterOn and StepZoom rebuild that origin and reset the camera. Each
 * Update handles input, then lists the visible tile range to create sprites and queue missing
 * tiles, then starts coroutines that fill textures from a disk cache or over HTTP. OnGUI draws the
 * credit toggle and panel, whose rects also block map input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.Networking;
using WalkingSkeleton.Map;

namespace Spikes.TileRendering
{
    /// <summary>
    /// Reference map renderer: raster tiles displayed as 2D sprites in the
    /// production orthographic camera, implementing the application map
    /// abstraction (IMapRenderer). Web tiles are requested through
    /// UnityWebRequestTexture.
    /// </summary>
    public sealed class TileRenderingSpike : MonoBehaviour, IMapRenderer, IMapCameraController, IMapTileStatus
    {
        // A finger must lift within this distance of its press position to
        // count as a map tap; farther is a drag.
        private const float TapMaxPixels = 15f;

        /// <summary>
        /// Inspector flag read once in Start; the marker exists only if this is set before Start
        /// runs.
        /// </summary>
        [Header("Marker (defaults to start view center)")]
        [SerializeField] private bool showCenterMarker;

        [Header("Start view")]
        [SerializeField] private double centerLatitude = 40.7580;
        [SerializeField] private double centerLongitude = -73.9855;
        /// <summary>
        /// Current zoom level, shared by every projection call; when lockZoom is set, Start
        /// replaces it with the clamped fixedZoom.
        /// </summary>
        [SerializeField, Range(MinZoom, MaxZoom)] private int zoom = 16;
        /// <summary>
        /// When true, scroll, keyboard and pinch zoom are ignored, so the map stays at fixedZoom.
        /// </summary>
        [SerializeField] private bool lockZoom = true;
        [SerializeField, Range(MinZoom, MaxZoom)] private int fixedZoom = 19;

        [Header("Tile delivery")]
        [SerializeField] private int maxConcurrentRequests = 4;
        /// <summary>
        /// Soft bound on decoded textures kept in RAM; CommitTile evicts only textures that are not
        /// on screen, so the cache can stay above this cap.
        /// </summary>
        [SerializeField] private int textureCacheCap = 400;

        /// <summary>
        /// Marker position, kept apart from the view center so the marker stays on this coordinate
        /// when the view recenters or zooms.
        /// </summary>
        [SerializeField] private double markerLatitude = 40.7580;
        [SerializeField] private double markerLongitude = -73.9855;

        private const int MinZoom = 3;
        private const int MaxZoom = 19;

        private readonly IGeoProjection projection = new WebMercatorProjection();
        /// <summary>
        /// Sprites currently in the scene, keyed by packed z/x/y; a key here means EnsureTile will
        /// not create or request that tile again.
        /// </summary>
        private readonly Dictionary<long, SpriteRenderer> liveTiles = new Dictionary<long, SpriteRenderer>();
        /// <summary>
        /// Decoded textures kept across resets and zoom changes, so a tile seen before shows
        /// without a new fetch.
        /// </summary>
        private readonly Dictionary<long, Texture2D> textureCache = new Dictionary<long, Texture2D>();
        /// <summary>
        /// Insertion order for textureCache eviction; it can hold keys already evicted, which the
        /// eviction loop drops.
        /// </summary>
        private readonly Queue<long> cacheEvictionOrder = new Queue<long>();
        /// <summary>
        /// Keys whose FetchTile coroutine is running; it prevents a second fetch of the same tile.
        /// </summary>
        private readonly HashSet<long> inFlight = new HashSet<long>();
        /// <summary>
        /// FIFO of keys waiting for a fetch slot; pendingSet mirrors it so each key is queued at
        /// most once.
        /// </summary>
        private readonly Queue<long> pendingRequests = new Queue<long>();
        private readonly HashSet<long> pendingSet = new HashSet<long>();

        private Camera cam;
        private ITileSource tileSource;
        private TileDiskCache tileDiskCache;
        /// <summary>
        /// Projected tile coordinate that sits at world (0, 0); every tile and marker position is
        /// measured from it.
        /// </summary>
        private double originTileX;
        private double originTileY;
        private Texture2D placeholderTexture;
        private Transform marker;
        private Transform tileRoot;
        /// <summary>
        /// Shared by mouse and touch handling: true while a pan is in progress and lastPointerPos
        /// holds the previous pointer sample.
        /// </summary>
        private bool dragging;
        private Vector2 lastPointerPos;
        private Vector2 pressStartPos;
        /// <summary>
        /// Captured at mouse press, so a press that began over chrome can neither pan nor fire a
        /// tap on release.
        /// </summary>
        private bool pressOwnedByUi;
        private bool touchTapArmed;
        private Vector2 touchPressStartPos;
        /// <summary>
        /// Unscaled time before which scroll input cannot zoom again; StepZoom sets it 0.15 s
        /// ahead.
        /// </summary>
        private float zoomCooldownUntil;
        /// <summary>
        /// Finger spread at the last pinch zoom step; -1 means no baseline, so the next two-finger
        /// frame only records one.
        /// </summary>
        private float lastPinchDist = -1f;

        // On screens with enough room, the compact credit is visible without
        // interaction and no full-screen panel is reserved for touch input.
        private IReadOnlyList<MapAttribution> attributionEntries = Array.Empty<MapAttribution>();
        private bool attributionExpanded;
        private GUIStyle desktopAttributionStyle;
        private GUIStyle mobileAttributionStyle;
        private GUIStyle attributionHeadingStyle;
        private GUIStyle attributionLinkStyle;
        private GUIContent desktopAttributionContent;
        private static readonly GUIContent MobileAttributionContent = new GUIContent("ⓘ", "Map credits");
        private GUIContent[] attributionLinkContents;

        /// <summary>Fires with the geo coordinate of an unblocked map tap.</summary>
        public event Action<GeoCoordinate> TapPerformed;

        /// <summary>Framework seam: the host's overlay chrome registry. Taps
        /// and drags over a registered rect (toolbar, side controls) never
        /// reach the map. When unset, nothing is blocked.</summary>
        public Func<Vector2, bool> PointerBlocked { private get; set; }

        /// <summary>Framework seam: while true the host overlays a status
        /// screen (loading/failure), and credits must not draw over it.
        /// Input discipline is the host's concern via PointerBlocked.</summary>
        public bool OverlayHidden { private get; set; }

        /// <summary>
        /// Packs 26 bits each for x and y under z, so any index below 2^26 survives UnpackKey; with
        /// z at most 19, indices stay below 2^19. Example: z=2, x=1, y=3 gives
        /// (2&lt;&lt;52)|(1&lt;&lt;26)|3. Callers pass only y in 0..tiles-1, so the uint cast of y
        /// does not sign-extend.
        /// </summary>
        private static long TileKey(int z, int x, int y)
        {
            return ((long)z << 52) | ((long)x << 26) | (uint)y;
        }

        /// <summary>
        /// Inverse of TileKey: the top bits give z, and the two 26-bit masks recover x and y.
        /// </summary>
        private static void UnpackKey(long key, out int z, out int x, out int y)
        {
            z = (int)(key >> 52);
            x = (int)((key >> 26) & ((1 << 26) - 1));
            y = (int)(key & ((1 << 26) - 1));
        }

        /// <summary>
        /// Builds the rig: it finds or creates the main camera, the tile parent, the placeholder
        /// texture and the start origin. Update dereferences cam, so no frame can run before this.
        /// </summary>
        private void Start()
        {
            cam = Camera.main;
            if (cam == null)
            {
                GameObject obj = new GameObject("SpikeCamera");
                cam = obj.AddComponent<Camera>();
                obj.tag = "MainCamera";
            }

            cam.orthographic = true;
            // A half-height of 2.5 world units shows five tiles vertically, because each tile
            // spans one unit.
            cam.orthographicSize = 2.5f;
            cam.transform.position = new Vector3(0f, 0f, -10f);
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.backgroundColor = new Color(0.12f, 0.12f, 0.15f);

            tileRoot = new GameObject("Tiles").transform;

            placeholderTexture = new Texture2D(4, 4);
            Color placeholderColor = new Color(0.25f, 0.25f, 0.28f);
            for (int i = 0; i < 16; i++)
            {
                placeholderTexture.SetPixel(i % 4, i / 4, placeholderColor);
            }

            placeholderTexture.Apply();

            // Zoom must be settled before the origin is projected, because the origin is in tile
            // units of this zoom.
            if (lockZoom)
            {
                zoom = Mathf.Clamp(fixedZoom, MinZoom, MaxZoom);
            }

            // The start center becomes the origin, so it appears at world (0, 0), where the camera
            // looks.
            ProjectedCoordinate origin = projection.Project(new GeoCoordinate(centerLatitude, centerLongitude), zoom);
            originTileX = origin.X;
            originTileY = origin.Y;

            if (showCenterMarker)
            {
                CreateMarker();
                PositionMarker();
            }
        }

        /// <summary>Applies the production tile source before building the rig.</summary>
        public void Configure(MapRendererConfiguration configuration)
        {
            // Wires the tile source, credits and disk cache. It can run only once; a second call
            // throws before any state changes.
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            if (tileSource != null)
            {
                throw new InvalidOperationException("Map renderer is already configured.");
            }

            tileSource = configuration.TileSource;
            attributionEntries = MapCreditPresentation.Expanded(tileSource.Attributions);
            desktopAttributionContent = new GUIContent(
                MapCreditPresentation.CompactLabel(tileSource.Attributions),
                "Map credits");
            // Precompute label GUIContents so OnGUI (which draws every frame,
            // 2-3x per frame) allocates nothing for a static panel.
            attributionLinkContents = new GUIContent[AttributionCount];
            for (int index = 0; index < AttributionCount; index++)
            {
                attributionLinkContents[index] = new GUIContent(AttributionAt(index).Label);
            }

            // The disk cache lives under the persistent data path, split by the source's namespace
            // and capped by the configured byte limit.
            tileDiskCache = new TileDiskCache(
                Path.Combine(Application.persistentDataPath, "tilecache"),
                tileSource.CacheNamespace,
                configuration.DiskCacheLimitBytes);
            // Tiles created before configuration got placeholders but no requests, and EnsureTile
            // skips live keys. Dropping them lets the next Update create and queue them. tileRoot
            // is null only before Start, when no tiles exist yet.
            if (tileRoot != null)
            {
                ResetViewportTiles();
            }
        }

        /// <summary>Repositions the production camera and tiled raster without
        /// replacing the configured tile source or camera mode.</summary>
        public void CenterOn(GeoCoordinate coordinate)
        {
            centerLatitude = coordinate.Latitude;
            centerLongitude = coordinate.Longitude;
            ProjectedCoordinate origin = projection.Project(coordinate, zoom);
            originTileX = origin.X;
            originTileY = origin.Y;
            // Geographic centering owns the panned camera world position, not
            // only the tile/world correspondence. Reset it with the correspondence.
            cam.transform.position = new Vector3(0f, 0f, -10f);
            ResetViewportTiles();
            PositionMarker();
        }

        public GeoCoordinate Center
        {
            get { return new GeoCoordinate(centerLatitude, centerLongitude); }
        }

        /// <summary>Tile requests that are queued or in flight.</summary>
        public int OutstandingTiles
        {
            // Counts queued and running fetches; fetches left running by a reset are still counted
            // until they finish.
            get { return pendingRequests.Count + inFlight.Count; }
        }

        /// <summary>True once an Update pass has enqueued the current
        /// viewport.</summary>
        public bool ViewportDiscovered { get; private set; }

        /// <summary>Discovered and every enqueued request has
        /// delivered.</summary>
        public bool ViewportSettled
        {
            // False right after any reset until the next Update lists the viewport, so a reset
            // settled state does not read as settled.
            get { return ViewportDiscovered && OutstandingTiles == 0; }
        }

        public Vector3 GeoToWorldPosition(GeoCoordinate coordinate)
        {
            return GeoToWorld(coordinate);
        }

        public GeoCoordinate WorldToGeoCoordinate(Vector3 world)
        {
            return WorldToGeo(world);
        }

        public double MetersToWorldUnits(double meters, double latitude)
        {
            // World units are projected units at the current zoom, so this conversion changes
            // whenever the zoom steps.
            return projection.MetersToProjectedUnits(meters, latitude, zoom);
        }

        /// <summary>
        /// Input runs first so this frame's pan or zoom decides which tiles are listed. Fetches
        /// start only after Configure has supplied a source.
        /// </summary>
        private void Update()
        {
            HandleInput();
            UpdateVisibleTiles();
            if (tileSource != null)
            {
                PumpRequests();
            }
        }

        /// <summary>
        /// Tile y grows southward but world y grows upward, hence the flip. Example: projected
        /// (100.5, 200.25) with origin (100, 200) gives world (0.5, -0.25).
        /// </summary>
        private Vector3 GeoToWorld(GeoCoordinate coordinate)
        {
            ProjectedCoordinate projected = projection.Project(coordinate, zoom);
            return new Vector3(
                (float)(projected.X - originTileX),
                (float)(originTileY - projected.Y),
                0f);
        }

        /// <summary>
        /// Exact inverse of GeoToWorld at the current zoom and origin.
        /// </summary>
        private GeoCoordinate WorldToGeo(Vector3 world)
        {
            double projectedX = originTileX + world.x;
            double projectedY = originTileY - world.y;
            return projection.Unproject(new ProjectedCoordinate(projectedX, projectedY), zoom);
        }

        /// <summary>
        /// A point is blocked if the host's predicate claims it or it falls on the drawn credit
        /// toggle or open panel.
        /// </summary>
        private bool OverUi(Vector2 screenPos)
        {
            return (PointerBlocked != null && PointerBlocked(screenPos)) || IsOverAttribution(screenPos);
        }

        /// <summary>
        /// The camera sits at z = -10, so the depth argument places the point on the z = 0 tile
        /// plane before it is converted to geo.
        /// </summary>
        private void FireTapAt(Vector2 screenPos)
        {
            Vector3 world = cam.ScreenToWorldPoint(
                new Vector3(screenPos.x, screenPos.y, -cam.transform.position.z));
            TapPerformed?.Invoke(WorldToGeo(world));
        }

        // Set by OnTouch when it recognizes a pinch/tap on the Touchscreen
        // Device. On a device that exposes both a Mouse and a Touchscreen
        // (e.g. iPadOS with a trackpad or magic keyboard attached),
        // Mouse.current can keep reporting one registered "pointer" alongside
        // real touches, whose own tracked position stays fixed after an
        // initial press while touches.primaryTouch still drives the reported
        // position -- double-applying every drag step. While a touch-driven
        // gesture is live or recently ended, take the mouse out of the loop.
        private float touchOwnsPointerUntil = float.NegativeInfinity;

        /// <summary>
        /// Handles mouse, then keyboard, then touch in one frame. Mouse handling is skipped while
        /// touchOwnsPointerUntil lies ahead, so both devices cannot move the camera for one
        /// gesture.
        /// </summary>
        private void HandleInput()
        {
            // World units per screen pixel. Example: half-height 2.5 on a 1000-pixel-high screen
            // gives 0.005, so a 200-pixel drag pans one tile.
            float pixelSize = 2f * cam.orthographicSize / Screen.height;

            Mouse mouse = Mouse.current;
            if (mouse != null && Time.unscaledTime >= touchOwnsPointerUntil)
            {
                if (mouse.leftButton.wasPressedThisFrame)
                {
                    Vector2 pos = mouse.position.ReadValue();
                    // The press position decides ownership; a press over chrome leaves dragging
                    // unchanged.
                    pressOwnedByUi = OverUi(pos);
                    if (!pressOwnedByUi)
                    {
                        dragging = true;
                        lastPointerPos = pos;
                        pressStartPos = pos;
                    }
                }
                else if (mouse.leftButton.wasReleasedThisFrame)
                {
                    dragging = false;
                    Vector2 releasePos = mouse.position.ReadValue();
                    // A tap needs a press that chrome did not own, no more than TapMaxPixels of
                    // travel, and a release point that chrome does not block.
                    if (!pressOwnedByUi
                        && Vector2.Distance(releasePos, pressStartPos) <= TapMaxPixels
                        && !OverUi(releasePos))
                    {
                        FireTapAt(releasePos);
                    }
                    pressOwnedByUi = false;
                }
                else if (dragging && mouse.leftButton.isPressed)
                {
                    Vector2 pos = mouse.position.ReadValue();
                    Vector2 delta = pos - lastPointerPos;
                    lastPointerPos = pos;
                    // Subtracting the delta moves the camera against the pointer, so the map
                    // follows the finger or cursor.
                    cam.transform.position -= new Vector3(delta.x, delta.y, 0f) * pixelSize;
                }

                if (!lockZoom)
                {
                    float scrollY = mouse.scroll.ReadValue().y;
                    // The cooldown from StepZoom turns a burst of scroll events into at most one
                    // step per 0.15 s; the small dead zone ignores scroll jitter.
                    if (Time.unscaledTime >= zoomCooldownUntil)
                    {
                        if (scrollY > 0.01f)
                        {
                            StepZoom(+1);
                        }
                        else if (scrollY < -0.01f)
                        {
                            StepZoom(-1);
                        }
                    }
                }
            }

            // Key zoom has no cooldown, because each key press fires only once.
            if (Keyboard.current != null && !lockZoom)
            {
                if (Keyboard.current.equalsKey.wasPressedThisFrame || Keyboard.current.numpadPlusKey.wasPressedThisFrame)
                {
                    StepZoom(+1);
                }

                if (Keyboard.current.minusKey.wasPressedThisFrame || Keyboard.current.numpadMinusKey.wasPressedThisFrame)
                {
                    StepZoom(-1);
                }
            }

            Touchscreen ts = Touchscreen.current;
            if (ts != null)
            {
                int activeCount = 0;
                Vector2 t0 = default, t1 = default;
                Vector2 liftedPos = default;
                bool gotLifted = false;
                // Keeps the first two in-progress contacts as t0 and t1 and the first contact
                // released this frame; further contacts are only counted.
                foreach (TouchControl touch in ts.touches)
                {
                    if (touch.isInProgress)
                    {
                        if (activeCount == 0) { t0 = touch.position.ReadValue(); }
                        else if (activeCount == 1) { t1 = touch.position.ReadValue(); }
                        activeCount++;
                    }
                    else if (touch.press.wasReleasedThisFrame && !gotLifted)
                    {
                        liftedPos = touch.position.ReadValue();
                        gotLifted = true;
                    }
                }

                if (activeCount > 0 || gotLifted)
                {
                    // Any touch activity pushes the mouse lockout 0.25 s ahead of now.
                    touchOwnsPointerUntil = Time.unscaledTime + 0.25f;
                }

                // A single contact resets the pinch baseline, so a later pinch starts from a new
                // measured spread.
                if (activeCount == 1)
                {
                    lastPinchDist = -1f;

                    // Only a fresh contact (none last frame) can arm a tap, so lifting one finger
                    // of a pinch never counts as a tap.
                    if (prevActiveTouches == 0)
                    {
                        touchTapArmed = !OverUi(t0);
                        touchPressStartPos = t0;
                    }

                    // After a pinch, dragging is false, so the remaining finger re-anchors
                    // lastPointerPos here instead of jumping the camera by the distance to the old
                    // finger.
                    if (!dragging)
                    {
                        // First contact: arm a pan, but never on top of a registered
                        // overlay rect (that's what makes toolbar taps pass through).
                        if (!OverUi(t0))
                        {
                            dragging = true;
                            lastPointerPos = t0;
                        }
                    }
                    else
                    {
                        Vector2 delta = t0 - lastPointerPos;
                        lastPointerPos = t0;
                        cam.transform.position -= new Vector3(delta.x, delta.y, 0f) * pixelSize;
                    }
                }
                else if (activeCount >= 2)
                {
                    // Two fingers end any pan and any pending tap; t0 and t1 are the first two
                    // contacts found.
                    dragging = false;
                    touchTapArmed = false;

                    if (!lockZoom)
                    {
                        float dist = Vector2.Distance(t0, t1);
                        // Each zoom step resets the baseline, so every step needs another 25%
                        // change in spread. Example: start at 200 px, zoom in once the spread
                        // passes 250 px, and the next zoom-in needs more than 1.25 times that new
                        // spread.
                        if (lastPinchDist < 0f)
                        {
                            lastPinchDist = dist;
                        }
                        else if (dist > lastPinchDist * 1.25f)
                        {
                            StepZoom(+1);
                            lastPinchDist = dist;
                        }
                        else if (dist < lastPinchDist * 0.8f)
                        {
                            StepZoom(-1);
                            lastPinchDist = dist;
                        }
                    }
                }
                else
                {
                    // All fingers are up. A lift this frame may fire a tap under the same distance
                    // and chrome rules as the mouse.
                    if (gotLifted)
                    {
                        if (touchTapArmed
                            && Vector2.Distance(liftedPos, touchPressStartPos) <= TapMaxPixels
                            && !OverUi(liftedPos))
                        {
                            FireTapAt(liftedPos);
                        }
                        dragging = false;
                    }
                    touchTapArmed = false;
                    // When no mouse device exists, pan and pinch state are cleared on every frame
                    // without contacts.
                    if (Mouse.current == null)
                    {
                        dragging = false;
                        lastPinchDist = -1f;
                    }
                }

                // Only updated when a touchscreen exists; it feeds the fresh-contact test on the
                // next frame.
                prevActiveTouches = activeCount;
            }
        }

        /// <summary>
        /// A step that clamps to the same zoom returns early and sets no cooldown.
        /// </summary>
        private void StepZoom(int delta)
        {
            int newZoom = Mathf.Clamp(zoom + delta, MinZoom, MaxZoom);
            if (newZoom == zoom)
            {
                return;
            }
            zoomCooldownUntil = Time.unscaledTime + 0.15f;

            // Re-center zoom around the camera's ground focus: keep the geo
            // that was at the view center locked to the screen while the
            // geometry is recentered at the new zoom.
            Vector3 focusWorld = cam.transform.position;
            focusWorld.z = 0f;
            GeoCoordinate focusGeo = WorldToGeo(focusWorld);

            zoom = newZoom;
            ProjectedCoordinate origin = projection.Project(focusGeo, zoom);
            originTileX = origin.X;
            originTileY = origin.Y;
            cam.transform.position = new Vector3(0f, 0f, -10f);

            ResetViewportTiles();
            PositionMarker();
        }

        /// <summary>
        /// Lists every tile that overlaps the view plus one margin ring, then destroys sprites more
        /// than two tiles past that ring or at another zoom.
        /// </summary>
        private void UpdateVisibleTiles()
        {
            float halfHeight = cam.orthographicSize;
            float halfWidth = halfHeight * cam.aspect;
            Vector3 camPos = cam.transform.position;
            int tiles = projection.TileCount(zoom);
            const int margin = 1;

            // Example: origin X 100.3, camera x 0 and half-width 4.44 (half-height 2.5 at 16:9)
            // give xMin = floor(95.86) - 1 = 94 and xMax = floor(104.74) + 1 = 105. The y bounds
            // subtract the camera y because of the flip.
            int xMin = Mathf.FloorToInt((float)(originTileX + camPos.x - halfWidth)) - margin;
            int xMax = Mathf.FloorToInt((float)(originTileX + camPos.x + halfWidth)) + margin;
            int yMin = Mathf.FloorToInt((float)(originTileY - camPos.y - halfHeight)) - margin;
            int yMax = Mathf.FloorToInt((float)(originTileY - camPos.y + halfHeight)) + margin;

            // Y tiles beyond any latitude-valid world bound simply do not exist.
            for (int x = xMin; x <= xMax; x++)
            {
                // Columns outside 0..tiles-1 are skipped, so the map does not wrap across the
                // 180th meridian.
                if (x < 0 || x >= tiles)
                {
                    continue;
                }

                for (int y = yMin; y <= yMax; y++)
                {
                    if (y < 0 || y >= tiles)
                    {
                        continue;
                    }

                    EnsureTile(zoom, x, y);
                }
            }

            // Set even before Configure, though no requests are queued then.
            ViewportDiscovered = true;

            // Cull: destroy sprites that left the margin (hard cap of 3 tiles
            // beyond the viewport on any edge).
            List<long> stale = null;
            foreach (KeyValuePair<long, SpriteRenderer> pair in liveTiles)
            {
                UnpackKey(pair.Key, out int tz, out int tx, out int ty);
                if (tz != zoom || tx < xMin - 2 || tx > xMax + 2 || ty < yMin - 2 || ty > yMax + 2)
                {
                    stale ??= new List<long>();
                    stale.Add(pair.Key);
                }
            }

            if (stale != null)
            {
                foreach (long key in stale)
                {
                    // A sprite from Sprite.Create is a separate object, so it is destroyed along
                    // with its GameObject. The texture stays in textureCache.
                    Destroy(liveTiles[key].sprite);
                    Destroy(liveTiles[key].gameObject);
                    liveTiles.Remove(key);
                }
            }
        }

        /// <summary>
        /// Creates one sprite per key. The tile's top-left corner sits at its tile coordinate
        /// relative to the origin, with y flipped.
        /// </summary>
        private void EnsureTile(int z, int x, int y)
        {
            long key = TileKey(z, x, y);
            if (liveTiles.ContainsKey(key))
            {
                return;
            }

            GameObject obj = new GameObject($"tile {z}/{x}/{y}");
            obj.transform.SetParent(tileRoot, false);
            obj.transform.position = new Vector3((float)(x - originTileX), (float)(originTileY - y), 0f);
            SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
            sr.sortingOrder = 0;
            liveTiles[key] = sr;

            // A cached texture shows at once. Otherwise the placeholder shows, and the key is
            // queued only if a source exists, no fetch is running and it is not already queued.
            if (textureCache.TryGetValue(key, out Texture2D cached))
            {
                sr.sprite = MakeTileSprite(cached);
            }
            else
            {
                sr.sprite = MakeTileSprite(placeholderTexture);
                if (tileSource != null && !inFlight.Contains(key) && pendingSet.Add(key))
                {
                    pendingRequests.Enqueue(key);
                }
            }
        }

        // Drops every live raster and queued request so a new projection center
        // only ever fetches the tiles for its own viewport. Already-in-flight
        // requests are left running; they deliver into the cache/log harmlessly.
        private void ResetViewportTiles()
        {
            // A null check covers renderers that Unity has already destroyed, which compare equal
            // to null.
            foreach (SpriteRenderer sr in liveTiles.Values)
            {
                if (sr != null)
                {
                    Destroy(sr.sprite);
                    Destroy(sr.gameObject);
                }
            }
            liveTiles.Clear();
            pendingRequests.Clear();
            pendingSet.Clear();
            // The cleared viewport counts as undiscovered until the next Update lists it again.
            ViewportDiscovered = false;
        }

        private static Sprite MakeTileSprite(Texture2D tex)
        {
            // Pixels-per-unit equals the texture width, so every tile spans
            // exactly one world unit independent of native tile resolution.
            return Sprite.Create(
                tex,
                new Rect(0f, 0f, tex.width, tex.height),
                new Vector2(0f, 1f),
                tex.width);
        }

        /// <summary>
        /// Moves keys from the queue into running coroutines until the concurrency cap is reached.
        /// Keys that got a texture or a fetch after being queued are dropped without a request.
        /// </summary>
        private void PumpRequests()
        {
            while (inFlight.Count < maxConcurrentRequests && pendingRequests.Count > 0)
            {
                long key = pendingRequests.Dequeue();
                pendingSet.Remove(key);
                if (!textureCache.ContainsKey(key) && !inFlight.Contains(key))
                {
                    inFlight.Add(key);
                    StartCoroutine(FetchTile(key));
                }
            }
        }

        /// <summary>
        /// Fresh disk bytes are used without the network. Otherwise the tile is fetched over HTTP,
        /// sending validators when stale bytes exist. A 304 reuses those bytes, a failure falls
        /// back to them, and a success stores the body per the response's cache policy. Every path
        /// through the request removes the key from inFlight.
        /// </summary>
        private IEnumerator FetchTile(long key)
        {
            UnpackKey(key, out int z, out int x, out int y);
            MapTileId tileId = new MapTileId(z, x, y);

            TileCacheEntry cachedEntry = default;
            bool hadCachedData = tileDiskCache != null && tileDiskCache.TryRead(tileId, out cachedEntry);
            if (hadCachedData && cachedEntry.IsFresh)
            {
                // Fresh bytes are decoded directly without a network request.
                if (TryLoadTexture(cachedEntry.Data, out Texture2D cachedTexture))
                {
                    inFlight.Remove(key);
                    CommitTile(key, cachedTexture);
                    yield break;
                }

                // Fresh bytes that fail to decode are dropped, and the request then goes out
                // without validators, as a plain download.
                tileDiskCache.Remove(tileId);
                hadCachedData = false;
            }

            MapTileRequest tileRequest = tileSource.CreateRequest(tileId);
            // Requests use the normalized form of the source URL; the second result is not needed
            // here.
            Uri normalizedWebRequestUrl = MapTileNetworkPolicy.NormalizeForWebRequest(
                new Uri(tileRequest.Url),
                out _);
            using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(normalizedWebRequestUrl.AbsoluteUri))
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(tileRequest.UserAgent))
                    {
                        request.SetRequestHeader("User-Agent", tileRequest.UserAgent);
                    }

                    if (hadCachedData && !string.IsNullOrWhiteSpace(cachedEntry.EntityTag))
                    {
                        request.SetRequestHeader("If-None-Match", cachedEntry.EntityTag);
                    }

                    if (hadCachedData && !string.IsNullOrWhiteSpace(cachedEntry.LastModified))
                    {
                        request.SetRequestHeader("If-Modified-Since", cachedEntry.LastModified);
                    }
                }
                catch
                {
                    // Some platforms restrict headers; proceed without them.
                }

                // The coroutine suspends here; by the time it resumes, the view may have reset or
                // changed zoom. CommitTile then caches the texture and updates a sprite only if
                // that exact z/x/y key is still live.
                yield return request.SendWebRequest();

                inFlight.Remove(key);
                TileHttpCachePolicy policy = TileHttpCachePolicy.FromHeaders(
                    request.GetResponseHeader("Cache-Control"),
                    request.GetResponseHeader("Expires"),
                    DateTime.UtcNow);
                string entityTag = request.GetResponseHeader("ETag");
                string lastModified = request.GetResponseHeader("Last-Modified");

                // Not modified: the stored copy is still valid. Its expiry and validators are
                // refreshed when the policy allows storing; otherwise it is removed.
                if (request.responseCode == 304 && hadCachedData)
                {
                    if (policy.CanStore)
                    {
                        tileDiskCache.Refresh(tileId, policy.ExpiresUtc, entityTag, lastModified);
                    }
                    else
                    {
                        tileDiskCache.Remove(tileId);
                    }

                    if (TryLoadTexture(cachedEntry.Data, out Texture2D refreshedTexture))
                    {
                        CommitTile(key, refreshedTexture);
                        yield break;
                    }

                    // Stored bytes that answered a 304 but cannot be decoded are removed, and
                    // handling continues with the failure check below.
                    tileDiskCache.Remove(tileId);
                }

                // On failure, stale stored bytes are shown if they decode. Otherwise the
                // placeholder stays, and since only EnsureTile queues work, the tile is not
                // requested again until its sprite is recreated.
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogWarning($"[tiles] {z}/{x}/{y} failed: {request.error}");
                    if (hadCachedData && TryLoadTexture(cachedEntry.Data, out Texture2D staleTexture))
                    {
                        CommitTile(key, staleTexture);
                    }
                    yield break;
                }

                Texture2D tex = DownloadHandlerTexture.GetContent(request);
                // The raw response body is stored, not the decoded texture, so later runs decode
                // it through TryLoadTexture.
                if (policy.CanStore)
                {
                    tileDiskCache?.Store(
                        tileId, request.downloadHandler.data, policy.ExpiresUtc, entityTag, lastModified);
                }
                else
                {
                    tileDiskCache?.Remove(tileId);
                }
                CommitTile(key, tex);
            }
        }

        /// <summary>
        /// LoadImage resizes the 2x2 texture to the image's size. On failure, the texture is
        /// destroyed so no unused GPU object is left behind.
        /// </summary>
        private static bool TryLoadTexture(byte[] data, out Texture2D texture)
        {
            texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            if (texture.LoadImage(data))
            {
                return true;
            }

            UnityEngine.Object.Destroy(texture);
            texture = null;
            return false;
        }

        private void CommitTile(long key, Texture2D tex)
        {
            // Clamp stops filtering at a tile's border from sampling the opposite edge, which
            // would show seams between tiles.
            tex.wrapMode = TextureWrapMode.Clamp;
            textureCache[key] = tex;
            cacheEvictionOrder.Enqueue(key);

            // Bounded RAM cap: evict the oldest un-displayed raster. A key that is on screen goes
            // back to the end of the queue, so it can be evicted once it is culled; each key is
            // looked at once per pass.
            int checks = cacheEvictionOrder.Count;
            while (textureCache.Count > textureCacheCap && cacheEvictionOrder.Count > 0 && checks-- > 0)
            {
                long victim = cacheEvictionOrder.Dequeue();
                if (victim != key && !liveTiles.ContainsKey(victim) && textureCache.TryGetValue(victim, out Texture2D t))
                {
                    textureCache.Remove(victim);
                    UnityEngine.Object.Destroy(t);
                }
                else if (textureCache.ContainsKey(victim))
                {
                    cacheEvictionOrder.Enqueue(victim);
                }
            }

            // The previous sprite (placeholder or older texture) is destroyed; the shared
            // placeholder texture itself is kept.
            if (liveTiles.TryGetValue(key, out SpriteRenderer sr) && sr != null)
            {
                Destroy(sr.sprite);
                sr.sprite = MakeTileSprite(tex);
            }
        }

        // Red dot with a white rim marking the configured marker coordinate.
        private void CreateMarker()
        {
            // Pixels farther than 31 from the center are transparent, the outer 6-pixel ring is
            // white, and the rest is red.
            Texture2D markerTexture = new Texture2D(64, 64, TextureFormat.RGBA32, false);
            float radius = 31f;
            float center = 32f;
            for (int x = 0; x < 64; x++)
            {
                for (int y = 0; y < 64; y++)
                {
                    float dist = Mathf.Sqrt((x - center) * (x - center) + (y - center) * (y - center));
                    Color pixel;
                    if (dist > radius)
                    {
                        pixel = Color.clear;
                    }
                    else if (dist > radius - 6f)
                    {
                        pixel = Color.white;
                    }
                    else
                    {
                        pixel = new Color(0.90f, 0.15f, 0.20f);
                    }
                    markerTexture.SetPixel(x, y, pixel);
                }
            }
            markerTexture.Apply();

            GameObject obj = new GameObject("Marker");
            SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
            // At 64 pixels per unit the sprite spans one tile; scaled by 0.25 it covers a quarter
            // tile. Sorting order 10 draws it above tiles at 0.
            sr.sprite = Sprite.Create(markerTexture, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f), 64f);
            sr.sortingOrder = 10;
            obj.transform.localScale = Vector3.one * 0.25f;
            marker = obj.transform;
        }

        /// <summary>
        /// Called after each origin change, because the marker's world position is relative to the
        /// origin; it does nothing when no marker was created.
        /// </summary>
        private void PositionMarker()
        {
            if (marker != null)
            {
                marker.position = GeoToWorld(new GeoCoordinate(markerLatitude, markerLongitude));
            }
        }

        private void OnGUI()
        {
            // Collapses the panel while hidden, so it does not reappear open once the overlay
            // clears.
            if (OverlayHidden)
            {
                attributionExpanded = false;
                return;
            }

            DrawAttribution();
        }

        // Visible on every platform; the link is a convenience, never the
        // only copy of the legal credit.
        private void DrawAttribution()
        {
            // The button toggles the panel, and each panel row opens its attribution's URL. GUI
            // rects here use a top-left origin.
            if (tileSource == null || tileSource.Attributions.Count == 0)
            {
                return;
            }

            EnsureAttributionStyles();
            Rect toggleRect = AttributionToggleRect();
            DrawAttributionBackground(toggleRect, 0.72f);
            GUIContent content = Application.isMobilePlatform
                ? MobileAttributionContent
                : desktopAttributionContent;
            GUIStyle style = Application.isMobilePlatform ? mobileAttributionStyle : desktopAttributionStyle;
            if (GUI.Button(toggleRect, content, style))
            {
                attributionExpanded = !attributionExpanded;
            }

            if (!attributionExpanded)
            {
                return;
            }

            Rect panelRect = AttributionPanelRect();
            // Rows step 32 px with 27-px buttons below a heading 30 px into the panel;
            // AttributionPanelRect sizes the panel to fit that layout.
            DrawAttributionBackground(panelRect, 0.94f);
            GUI.Label(new Rect(panelRect.x + 8f, panelRect.y + 5f, panelRect.width - 16f, 22f),
                "Map credits", attributionHeadingStyle);

            float y = panelRect.y + 30f;
            for (int index = 0; index < AttributionCount; index++)
            {
                if (GUI.Button(new Rect(panelRect.x + 8f, y, panelRect.width - 16f, 27f),
                    attributionLinkContents[index], attributionLinkStyle))
                {
                    Application.OpenURL(AttributionAt(index).Url);
                }

                y += 32f;
            }
        }

        /// <summary>
        /// Counts the expanded entries built in Configure; DrawAttribution's early return checks
        /// the source's own list.
        /// </summary>
        private int AttributionCount
        {
            get { return attributionEntries.Count; }
        }

        private MapAttribution AttributionAt(int index)
        {
            return attributionEntries[index];
        }

        /// <summary>
        /// Built lazily inside OnGUI, because GUI.skin is only available during GUI calls. All
        /// styles are set together, so one null check covers them all.
        /// </summary>
        private void EnsureAttributionStyles()
        {
            if (desktopAttributionStyle != null)
            {
                return;
            }

            // Compact mobile target; desktop retains ordinary legible text.
            desktopAttributionStyle = new GUIStyle(GUI.skin.label)
            {
                alignment = TextAnchor.MiddleCenter,
                fontSize = 10,
                padding = new RectOffset(6, 6, 1, 1)
            };
            desktopAttributionStyle.normal.textColor = new Color(0.78f, 0.82f, 0.84f, 0.88f);
            desktopAttributionStyle.hover.textColor = Color.white;
            desktopAttributionStyle.active.textColor = new Color(0.86f, 0.72f, 0.35f);
            // The mobile style copies the desktop colors and changes only font size and padding,
            // to suit the single icon glyph.
            mobileAttributionStyle = new GUIStyle(desktopAttributionStyle)
            {
                fontSize = 17,
                padding = new RectOffset(0, 0, 0, 1)
            };

            attributionHeadingStyle = new GUIStyle(GUI.skin.label)
            {
                alignment = TextAnchor.MiddleLeft,
                fontSize = 11,
                fontStyle = FontStyle.Bold
            };
            attributionHeadingStyle.normal.textColor = new Color(0.9f, 0.82f, 0.62f);

            attributionLinkStyle = new GUIStyle(GUI.skin.button)
            {
                alignment = TextAnchor.MiddleLeft,
                fontSize = 11,
                padding = new RectOffset(8, 8, 2, 2)
            };

        }

        /// <summary>
        /// GUI.color tints the white texture into a translucent fill; the previous color is
        /// restored so later controls are not tinted.
        /// </summary>
        private static void DrawAttributionBackground(Rect rect, float alpha)
        {
            Color previous = GUI.color;
            GUI.color = new Color(0.035f, 0.050f, 0.070f, alpha);
            GUI.DrawTexture(rect, Texture2D.whiteTexture, ScaleMode.StretchToFill);
            GUI.color = previous;
        }

        // Lower-right of the safe area, lifted above the bottom edge so the
        // credit is not obscured by bottom-anchored chrome.
        private Rect AttributionToggleRect()
        {
            // Screen.safeArea uses a bottom-left origin, while the returned GUI rect uses
            // top-left. Example: 1920x1080 desktop with full safe area gives width 276, x 1638,
            // bottomLimit clamp(81, 64, 110) = 81, lowerEdge 1080 - 81 - 20 = 979, so y = max(6,
            // 979) = 979.
            Rect safe = Screen.safeArea;
            float preferredWidth = Application.isMobilePlatform ? 32f : 276f;
            float width = Mathf.Min(preferredWidth, Mathf.Max(60f, safe.width - 12f));
            if (Application.isMobilePlatform)
            {
                // On mobile the width floor drops to 28, so the 32-px icon can shrink to fit a
                // narrow safe area.
                width = Mathf.Min(preferredWidth, Mathf.Max(28f, safe.width - 12f));
            }
            float height = Application.isMobilePlatform ? 32f : 20f;
            float x = Mathf.Max(safe.xMin + 6f, safe.xMax - width - 6f);
            float bottomLimit = Application.isMobilePlatform
                ? Mathf.Clamp(safe.height * 0.09f, 96f, 180f)
                : Mathf.Clamp(safe.height * 0.075f, 64f, 110f);
            float lowerEdge = Screen.height - safe.yMin - bottomLimit - height;
            float safeBottom = Screen.height - safe.yMax + 6f;
            return new Rect(x, Mathf.Max(safeBottom, lowerEdge), width, height);
        }

        private Rect AttributionPanelRect()
        {
            // Stacks the panel 6 px above the toggle, but never above the safe top. Example: two
            // entries give height 35 + 64 = 99, so y = 979 - 99 - 6 = 874 on the desktop example.
            Rect safe = Screen.safeArea;
            float width = Mathf.Min(280f, Mathf.Max(120f, safe.width - 12f));
            float height = 35f + AttributionCount * 32f;
            float x = Mathf.Max(safe.xMin + 6f, safe.xMax - width - 6f);
            Rect toggleRect = AttributionToggleRect();
            float y = Mathf.Max(Screen.height - safe.yMax + 6f, toggleRect.y - height - 6f);
            return new Rect(x, y, width, height);
        }

        /// <summary>
        /// Mirrors what OnGUI draws: nothing blocks input while the overlay hides the credits, and
        /// the panel blocks only while it is expanded.
        /// </summary>
        private bool IsOverAttribution(Vector2 screenPosition)
        {
            if (OverlayHidden || tileSource == null || tileSource.Attributions.Count == 0)
            {
                return false;
            }

            // Input System positions have a bottom-left origin; y is flipped to compare against
            // the top-left GUI rects.
            Vector2 guiPosition = new Vector2(screenPosition.x, Screen.height - screenPosition.y);
            if (AttributionToggleRect().Contains(guiPosition))
            {
                return true;
            }

            return attributionExpanded && AttributionPanelRect().Contains(guiPosition);
        }

        // Active-contact count from the previous frame, so the first frame of
        // a fresh contact can be told apart from continued dragging.
        private int prevActiveTouches;
    }
}
