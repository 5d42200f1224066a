using UnityEngine;

namespace WalkingSkeleton
{
    /// <summary>How a kind of world object is drawn: its sprite under Resources/RallavikWorld/, the
    /// dot colour used when that sprite is missing, its sorting order, and its scales.</summary>
    public readonly struct WorldLook
    {
        public WorldLook(string spriteName, Color fallback, int sortingOrder, float dotScale, float scale)
        {
            SpriteName = spriteName;
            Fallback = fallback;
            SortingOrder = sortingOrder;
            DotScale = dotScale;
            Scale = scale;
        }

        public string SpriteName { get; }
        public Color Fallback { get; }
        public int SortingOrder { get; }
        /// <summary>Scale of the placeholder sprite.</summary>
        public float DotScale { get; }
        /// <summary>Scale once the real art is applied.</summary>
        public float Scale { get; }
    }

    public static class WorldVisuals
    {
        public static readonly WorldLook GroundItem = new WorldLook("sprite_ground_item", new Color(0.82f, 0.62f, 0.28f), 8, 0.3f, 0.35f);
        public static readonly WorldLook ResourceNode = new WorldLook(null, new Color(0.3f, 0.65f, 0.3f), 8, 0.5f, 0.5f);

        /// <summary>Sprite name for a resource node's definition code.</summary>
        public static string NodeSpriteName(string definitionCode) => "sprite_node_" + definitionCode;
    }
}
