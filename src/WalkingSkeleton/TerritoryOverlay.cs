/*
 * Paints every claim circle into one 1024×1024 texture shown by a SpriteRenderer this component
 * adds to itself, sized and centred on the main camera's view with a margin. Initialize must run
 * first; until then Update does nothing. SetClaims replaces the claim list and marks the texture
 * dirty, and Update repaints when the claims are dirty, the camera has panned far enough or the
 * zoom or aspect changed, at most once per MinRebuildInterval. A repaint projects claims to world
 * space, runs an owner pass into a per-texel owner array, then a colour pass that finds borders,
 * and uploads the pixels.
 */
using System.Collections.Generic;
using UnityEngine;
using WalkingSkeleton.Map;

namespace WalkingSkeleton
{
    /// <summary>Translucent claim zones drawn straight onto the world with the rest of the map
    /// — no chrome, no icons. Each claim is a circle; where circles overlap, a texel belongs to
    /// the claim it sits deepest inside, and a border is drawn wherever the owner changes.</summary>
    public sealed class TerritoryOverlay : MonoBehaviour
    {
        /// <summary>
        /// The sprite uses Res as pixels-per-unit, so it is one world unit across before scaling,
        /// and Rebuild can set localScale straight to the covered width and height.
        /// </summary>
        private const int Res = 1024;
        /// <summary>
        /// With a view half-width of 5 the texture spans 2 × 5 × 1.6 = 16 units, leaving 0.6 × 5 =
        /// 3 units of slack beyond each side of the view.
        /// </summary>
        private const float ViewMargin = 1.6f;
        /// <summary>
        /// The 0.35 pan threshold stays below the 0.6 slack that ViewMargin gives, so the view
        /// never leaves the painted area between repaints.
        /// </summary>
        private const float RebuildPanFraction = 0.35f;
        /// <summary>
        /// Measured in unscaled time, so repaints still happen while the time scale is zero.
        /// </summary>
        private const float MinRebuildInterval = 0.15f;

        private static readonly Color32 MineFill = new Color32(64, 128, 255, 34);
        private static readonly Color32 MineBorder = new Color32(96, 150, 255, 180);
        private static readonly Color32 OtherFill = new Color32(217, 51, 64, 34);
        private static readonly Color32 OtherBorder = new Color32(235, 82, 92, 185);
        private static readonly Color32 Clear = new Color32(0, 0, 0, 0);

        private IMapRenderer _map;
        private SpriteRenderer _renderer;
        private Sprite _sprite;
        private Texture2D _texture;
        private Color32[] _pixels;
        /// <summary>
        /// Owner index per texel, with 0 meaning unowned; a byte caps the overlay at 255 distinct
        /// owners.
        /// </summary>
        private byte[] _owners;
        private bool _dirty;
        private Vector2 _builtCenter;
        private Vector2 _builtHalfSize;
        private float _nextRebuildAt;

        private readonly List<Claim> _claims = new List<Claim>();
        private WorldClaim[] _worldClaims = new WorldClaim[16];
        /// <summary>
        /// Must stay at least as long as _worldClaims, because every claim can reach a single row;
        /// PrepareWorldClaims grows both together.
        /// </summary>
        private WorldClaim[] _rowClaims = new WorldClaim[16];
        /// <summary>
        /// Indexed by owner byte, so 256 entries cover every index; entry 0 is never set because 0
        /// means unowned.
        /// </summary>
        private bool[] _ownerIsMine = new bool[256];
        private readonly Dictionary<string, byte> _ownerIndices = new Dictionary<string, byte>();

        /// <summary>One claimed circle around a geographic point.</summary>
        public readonly struct Claim
        {
            public readonly string OwnerId;
            public readonly bool IsMine;
            public readonly double Latitude;
            public readonly double Longitude;
            public readonly double RadiusMeters;

            public Claim(string ownerId, bool isMine, double latitude, double longitude, double radiusMeters)
            {
                // A null owner becomes an empty string so it can serve as a dictionary key in
                // PrepareWorldClaims.
                OwnerId = ownerId ?? "";
                IsMine = isMine;
                Latitude = latitude;
                Longitude = longitude;
                RadiusMeters = radiusMeters;
            }
        }

        private struct WorldClaim
        {
            public float X;
            public float Y;
            public float Radius;
            /// <summary>
            /// Squared distance times this value gives 1 exactly on the circle's edge.
            /// </summary>
            public float InvRadiusSq;
            public byte OwnerIndex;
        }

        public void Initialize(IMapRenderer map)
        {
            _map = map;
            _texture = new Texture2D(Res, Res, TextureFormat.RGBA32, false)
            {
                wrapMode = TextureWrapMode.Clamp,
                filterMode = FilterMode.Bilinear,
            };
            _pixels = new Color32[Res * Res];
            _owners = new byte[Res * Res];
            _renderer = gameObject.AddComponent<SpriteRenderer>();
            _renderer.sprite = _sprite = Sprite.Create(_texture, new Rect(0f, 0f, Res, Res), new Vector2(0.5f, 0.5f), Res);
            _renderer.sortingOrder = 1;
            // Forces the first Update with a camera to paint.
            _dirty = true;
        }

        public void SetClaims(List<Claim> claims)
        {
            _claims.Clear();
            // The claims are copied, so later edits to the caller's list take effect only through
            // another SetClaims call.
            _claims.AddRange(claims);
            _dirty = true;
        }

        private void Update()
        {
            if (_map == null || _texture == null)
            {
                return;
            }
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }

            float halfHeight = cam.orthographicSize;
            float halfWidth = halfHeight * cam.aspect;
            Vector2 center = cam.transform.position;
            // The texture covers more than the view, so only a real pan or a zoom needs a repaint.
            bool panned = Mathf.Abs(center.x - _builtCenter.x) > halfWidth * RebuildPanFraction
                || Mathf.Abs(center.y - _builtCenter.y) > halfHeight * RebuildPanFraction;
            bool zoomed = new Vector2(halfWidth, halfHeight) != _builtHalfSize;
            // When throttled, the dirty flag and camera state remain, so the same condition
            // triggers a repaint on a later frame.
            if ((_dirty || panned || zoomed) && Time.unscaledTime >= _nextRebuildAt)
            {
                Rebuild(center, halfWidth, halfHeight);
            }
        }

        private void Rebuild(Vector2 center, float halfW, float halfH)
        {
            _dirty = false;
            _builtCenter = center;
            _builtHalfSize = new Vector2(halfW, halfH);
            _nextRebuildAt = Time.unscaledTime + MinRebuildInterval;

            float width = 2f * halfW * ViewMargin;
            float height = 2f * halfH * ViewMargin;
            float left = center.x - width / 2f;
            float bottom = center.y - height / 2f;
            float texelWidth = width / Res;
            float texelHeight = height / Res;
            // The pivot is centred, so this position plus the scale below maps the texture exactly
            // onto the covered rectangle.
            transform.position = new Vector3(center.x, center.y, 0f);
            transform.localScale = new Vector3(width, height, 1f);

            int claimCount = PrepareWorldClaims();
            if (claimCount == 0)
            {
                // With no usable claims the whole texture becomes transparent and the owner passes
                // are skipped.
                System.Array.Clear(_pixels, 0, _pixels.Length);
                _texture.SetPixels32(_pixels);
                _texture.Apply(false);
                return;
            }

            // Owner pass: each texel goes to the claim with the smallest distance relative
            // to its radius; texels outside every circle stay unowned (0).
            for (int row = 0; row < Res; row++)
            {
                // Samples at the texel centre; rows run bottom to top, matching texture row order.
                float worldY = bottom + (row + 0.5f) * texelHeight;
                int rowCount = 0;
                for (int c = 0; c < claimCount; c++)
                {
                    float dy = worldY - _worldClaims[c].Y;
                    // Claims whose circle does not reach this row's height are left out of the
                    // column loop.
                    if (dy > _worldClaims[c].Radius || dy < -_worldClaims[c].Radius)
                    {
                        continue;
                    }
                    _rowClaims[rowCount] = _worldClaims[c];
                    // Within a row, Y holds the squared vertical distance.
                    _rowClaims[rowCount].Y = dy * dy;
                    rowCount++;
                }

                int rowStart = row * Res;
                if (rowCount == 0)
                {
                    System.Array.Clear(_owners, rowStart, Res);
                    continue;
                }
                for (int column = 0; column < Res; column++)
                {
                    float worldX = left + (column + 0.5f) * texelWidth;
                    byte owner = 0;
                    // Starting at 1 means only texels on or inside a circle are owned. With radius
                    // 10 at distance 5 (depth 0.25) against radius 4 at distance 3 (0.5625), the
                    // larger claim wins although its centre is farther away; on equal depth the
                    // later claim wins.
                    float best = 1f;
                    for (int c = 0; c < rowCount; c++)
                    {
                        float dx = worldX - _rowClaims[c].X;
                        float depth = (dx * dx + _rowClaims[c].Y) * _rowClaims[c].InvRadiusSq;
                        if (depth <= best)
                        {
                            best = depth;
                            owner = _rowClaims[c].OwnerIndex;
                        }
                    }
                    _owners[rowStart + column] = owner;
                }
            }

            // Color pass: a texel whose neighbour has another owner is a border texel.
            for (int row = 0; row < Res; row++)
            {
                int rowStart = row * Res;
                for (int column = 0; column < Res; column++)
                {
                    int index = rowStart + column;
                    byte owner = _owners[index];
                    if (owner == 0)
                    {
                        _pixels[index] = Clear;
                        continue;
                    }
                    // Only the four direct neighbours are compared, and the texture's own edge
                    // does not count, so a circle's outer rim is a border because it meets unowned
                    // texels.
                    bool border = (column > 0 && _owners[index - 1] != owner)
                        || (column < Res - 1 && _owners[index + 1] != owner)
                        || (row > 0 && _owners[index - Res] != owner)
                        || (row < Res - 1 && _owners[index + Res] != owner);
                    bool mine = _ownerIsMine[owner];
                    _pixels[index] = border
                        ? (mine ? MineBorder : OtherBorder)
                        : (mine ? MineFill : OtherFill);
                }
            }
            _texture.SetPixels32(_pixels);
            _texture.Apply(false);
        }

        /// <summary>Projects every claim with a positive radius into world units and gives each
        /// owner a small index (at most 255 owners); returns how many claims were prepared.</summary>
        private int PrepareWorldClaims()
        {
            if (_worldClaims.Length < _claims.Count)
            {
                // Grows to the next power of two, for example 17 claims give arrays of 32.
                _worldClaims = new WorldClaim[Mathf.NextPowerOfTwo(_claims.Count)];
                _rowClaims = new WorldClaim[_worldClaims.Length];
            }
            // Owner indices are reassigned on every repaint in order of first appearance.
            _ownerIndices.Clear();
            int count = 0;
            foreach (Claim claim in _claims)
            {
                if (claim.RadiusMeters <= 0d)
                {
                    continue;
                }
                if (!_ownerIndices.TryGetValue(claim.OwnerId, out byte ownerIndex))
                {
                    // A 256th new owner has its claims skipped, while claims of owners already
                    // indexed are still prepared.
                    if (_ownerIndices.Count >= 255)
                    {
                        continue;
                    }
                    // Indices start at 1 because 0 means unowned.
                    ownerIndex = (byte)(_ownerIndices.Count + 1);
                    _ownerIndices[claim.OwnerId] = ownerIndex;
                    _ownerIsMine[ownerIndex] = claim.IsMine;
                }
                Vector3 position = _map.GeoToWorldPosition(claim.Latitude, claim.Longitude);
                // The radius is converted at the claim's own latitude.
                float radius = (float)_map.MetersToWorldUnits(claim.RadiusMeters, claim.Latitude);
                _worldClaims[count++] = new WorldClaim
                {
                    X = position.x,
                    Y = position.y,
                    Radius = radius,
                    InvRadiusSq = 1f / (radius * radius),
                    OwnerIndex = ownerIndex,
                };
            }
            return count;
        }

        /// <summary>
        /// Texture and sprite were created in code, so they are destroyed together with this
        /// component.
        /// </summary>
        private void OnDestroy()
        {
            if (_texture != null)
            {
                Object.Destroy(_texture);
            }
            if (_sprite != null)
            {
                Object.Destroy(_sprite);
            }
        }
    }
}
