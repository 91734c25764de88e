/*
 * Plays the animator state hashed from "Wrong" each time Glow is called, without any colour or
 * other input.
 */
using UnityEngine;

namespace DrumsScripts.InGame
{
    public class PerfectZoneGlowError : MonoBehaviour
    {
        private static readonly int PerfectZoneGlowAnimation = Animator.StringToHash("Wrong");
        [SerializeField] private Animator _glowAnimator;

        public void Glow()
        {
            _glowAnimator.Play(PerfectZoneGlowAnimation);
        }
    }
}
