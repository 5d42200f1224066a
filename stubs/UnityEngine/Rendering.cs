// Stand-in for Unity's scene-graphics components (not Unity's code): Camera with orthographic screen/world
// math, renderers, TextMesh (brings its MeshRenderer), Sprite, Texture2D (size read from PNG/JPEG headers,
// pixels kept as set) and the IMGUI calls the map's credit overlay makes (recorded for the host). Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.Live)
                    if (go.IsAlive && go.activeInHierarchy && go.CompareTag("MainCamera"))
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }

        // Orthographic, looking down +z with no rotation; screen origin bottom-left, in pixels.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            // The math is always orthographic: it ignores the orthographic flag, the camera's
            // rotation and any perspective. Unity projects through the camera's real projection,
            // so a perspective camera gives other points there.
            return new Vector3(
                c.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                c.y + (position.y / Screen.height * 2f - 1f) * orthographicSize,
                c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                ((position.x - c.x) / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width,
                ((position.y - c.y) / orthographicSize + 1f) * 0.5f * Screen.height,
                position.z - c.z);
        }
    }

    public class Material : Object { }

    public sealed class Font : Object
    {
        public Material material { get; } = new Material();
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public FontStyle fontStyle { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public Color color { get; set; } = Color.white;

        internal override void OnAdded()
        {
            if (gameObject.GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] pixels;
        static Texture2D white;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The format and mipChain arguments are ignored and not stored. Unity keeps the format and
        /// builds a mip chain when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D whiteTexture => white ??= Filled(4, 4, new Color32(255, 255, 255, 255));

        static Texture2D Filled(int w, int h, Color32 c)
        {
            var t = new Texture2D(w, h);
            t.pixels = new Color32[w * h];
            Array.Fill(t.pixels, c);
            return t;
        }

        Color32[] Pixels => pixels ??= new Color32[width * height];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color; }
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != width * height) throw new ArgumentException("Array size must match the texture size.");
            Array.Copy(colors, Pixels, colors.Length);
        }
        /// <summary>
        /// Apply does nothing here, while Unity uploads the set pixels to the GPU. Nothing is drawn
        /// here, so there is nothing to upload.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        // Reads the image size from PNG or JPEG bytes; false (texture unchanged) for anything else.
        internal bool Load(byte[] data)
        {
            // Only the header size is read and no pixels are decoded. After a successful load
            // every pixel reads as the default zero colour, while Unity's LoadImage decodes the
            // image into the texture.
            if (!ImageSize(data, out int w, out int h)) return false;
            width = w;
            height = h;
            pixels = null;
            return true;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && d[12] == 'I' && d[13] == 'H')
            {
                w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return w > 0 && h > 0;
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) return false;
                byte marker = d[i + 1];
                if (marker == 0xFF) { i++; continue; }
                int length = d[i + 2] << 8 | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = d[i + 5] << 8 | d[i + 6];
                    w = d[i + 7] << 8 | d[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + length;
            }
            return false;
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false) => tex.Load(data);
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // Rect and pivot only place the image when drawn; nothing is drawn here.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
    }

    public class GUIContent
    {
        public string text, tooltip;
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            padding = other.padding;
            normal.textColor = other.normal.textColor;
            hover.textColor = other.hover.textColor;
            active.textColor = other.active.textColor;
        }
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
        public GUIStyleState normal { get; } = new GUIStyleState();
        public GUIStyleState hover { get; } = new GUIStyleState();
        public GUIStyleState active { get; } = new GUIStyleState();
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; } = new GUIStyle();
        public GUIStyle button { get; } = new GUIStyle();
    }

    // IMGUI is not drawn: each OnGUI pass records its buttons and labels for the host (IMGUIInput), and a
    // button the host asked to click returns true once in the next pass.
    public class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; } = new GUISkin();
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            IMGUIInput.Drawn.Add((content?.text ?? "", position, true));
            return IMGUIInput.armed.Remove(content?.text ?? "");
        }
        public static void Label(Rect position, string text, GUIStyle style) => IMGUIInput.Drawn.Add((text ?? "", position, false));
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
    }

    // Stand-in hooks for the host: what the last OnGUI pass drew, and clicks on its buttons by caption.
    public static class IMGUIInput
    {
        public static readonly List<(string text, Rect rect, bool button)> Drawn = new List<(string, Rect, bool)>();
        static readonly HashSet<string> requested = new HashSet<string>();
        internal static HashSet<string> armed = new HashSet<string>();

        public static void Click(string caption) => requested.Add(caption);

        // Called by the player loop before the frame's OnGUI calls.
        internal static void BeginPass()
        {
            Drawn.Clear();
            armed = new HashSet<string>(requested);
            requested.Clear();
        }
    }
}
