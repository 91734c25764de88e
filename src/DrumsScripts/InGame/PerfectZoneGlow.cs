/*
 * Tints the attached SpriteRenderer and plays the glow animation state; the renderer is cached in
 * Awake, so Glow needs Awake to have run first.
 */
using UnityEngine;

namespace DrumsScripts.InGame
{
    public class PerfectZoneGlow : MonoBehaviour
    {
        private static readonly int PerfectZoneGlowAnimation = Animator.StringToHash("PerfectZoneGoodAnimation");
        [SerializeField] private Animator _glowAnimator;
        private SpriteRenderer _spriteRenderer;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void Glow(Color color)
        {
            _spriteRenderer.color = color;
            _glowAnimator.Play(PerfectZoneGlowAnimation);
        }
    }
}
