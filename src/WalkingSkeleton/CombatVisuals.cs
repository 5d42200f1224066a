using System.Collections.Generic;
using UnityEngine;

namespace WalkingSkeleton
{
    /// <summary>Clear battle cue: a lunge on a melee hit, a thrown shot on a ranged one. Playful
    /// rotating weapon sprites regardless of the damage-type tint, and a generic burst when no
    /// weapon art exists. Cosmetic only; damage lands with the packet.</summary>
    public sealed class CombatVisuals
    {
        private const float SwingSeconds = 0.22f;
        private const float ProjectileSeconds = 0.32f;
        private const float SwingReach = 0.35f;
        private const float WeaponSpriteForwardDegrees = 45f;

        private readonly Transform _parent;
        private readonly List<Effect> _active = new List<Effect>();

        public CombatVisuals(Transform parent)
        {
            _parent = parent;
        }

        /// <summary>Plays one attack from the actor's position toward the defender's.
        /// <paramref name="sprite"/> is the combatant's weapon art; null means burst style.</summary>
        public void Play(bool projectile, Vector3 attacker, Vector3 defender, Sprite sprite, Sprite fallback)
        {
            // Each call creates its own GameObject, which Tick destroys once its duration ends.
            var effectObject = new GameObject(projectile ? "cf-projectile" : "cf-swing");
            effectObject.transform.SetParent(_parent, false);
            var renderer = effectObject.AddComponent<SpriteRenderer>();
            renderer.sprite = sprite != null ? sprite : fallback;
            renderer.sortingOrder = 17;
            effectObject.transform.localScale = Vector3.one * (projectile ? 0.18f : 0.3f);

            Vector3 delta = defender - attacker;
            // A zero-length strike has no direction; fall back to +X so normalize never divides by
            // zero.
            Vector3 direction = delta.sqrMagnitude > 0.0001f ? delta.normalized : Vector3.right;

            var effect = new Effect
            {
                Transform = effectObject.transform,
                Renderer = renderer,
                From = attacker,
                To = projectile ? defender : attacker + direction * SwingReach,
                Duration = projectile ? ProjectileSeconds : SwingSeconds,
                Projectile = projectile,
            };
            // Start at the attacker so the first rendered frame is not at the parent's origin.
            effectObject.transform.position = effect.From;
            // Every combat sprite points up; aim it along the strike, offset so its sharp
            // end (top-right) and the grip are the same for axes, swords, bows and shields.
            effectObject.transform.rotation = Quaternion.Euler(
                0f,
                0f,
                Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - WeaponSpriteForwardDegrees);
            _active.Add(effect);
        }

        public void Tick(float deltaTime)
        {
            for (int i = _active.Count - 1; i >= 0; i--)
            {
                Effect effect = _active[i];
                // The GameObject may already be gone with its parent; its entry is dropped before
                // the transform is touched.
                if (effect.Transform == null)
                {
                    _active.RemoveAt(i);
                    continue;
                }
                effect.Elapsed += deltaTime;
                // Elapsed accumulates frame deltas; dividing by Duration and clamping keeps
                // progress in 0..1, so a long frame ends the effect at its end pose.
                float progress = Mathf.Clamp01(effect.Elapsed / effect.Duration);

                if (effect.Projectile)
                {
                    effect.Transform.position = Vector3.Lerp(effect.From, effect.To, progress);
                }
                else
                {
                    // Out and back: in at the target then out again, so it never stays.
                    float phase = progress < 0.5f ? progress * 2f : (1f - progress) * 2f;
                    effect.Transform.position = Vector3.Lerp(effect.From, effect.To, phase);
                }

                if (effect.Renderer != null)
                {
                    Color color = effect.Renderer.color;
                    // Fade is quadratic, so it stays mostly opaque early: alpha 0.75 at half time,
                    // 0 at the end.
                    color.a = 1f - progress * progress;
                    effect.Renderer.color = color;
                }

                // Removal happens after the final pose and alpha are set; iterating backwards lets
                // RemoveAt run without skipping entries.
                if (progress >= 1f)
                {
                    // The GameObject may already be gone with its parent, so Destroy is guarded.
                    if (effect.Transform != null)
                    {
                        Object.Destroy(effect.Transform.gameObject);
                    }
                    _active.RemoveAt(i);
                }
            }
        }

        private sealed class Effect
        {
            public Transform Transform;
            public SpriteRenderer Renderer;
            public Vector3 From;
            public Vector3 To;
            public float Elapsed;
            public float Duration;
            public bool Projectile;
        }
    }
}
