/*
 * Registers on the engine's Animator the events that the game's clips fire, each at a time in
 * seconds into its clip and with the handler name it calls. These are the screens' show and hide
 * clips, the game start, the good and perfect bursts and the missed fade.
 */
using UnityEngine;

namespace DrumsHost
{
    /// <summary>
    /// The animation events that the game's clips call, with the clips' lengths.
    /// </summary>
    public static class Animations
    {
        /// <summary>
        /// Length in seconds shared by the show, hide, burst and fade clips, whose end events fire
        /// at this time.
        /// </summary>
        public const float Transition = 0.3f;

        public static void Register()
        {
            // Each side gets a show and a hide clip, for example ShowLeft and HideLeft, both
            // ending after Transition.
            foreach (var side in new[] { "Bottom", "Left", "Right" })
            {
                Animator.RegisterEvent("Show" + side, Transition, "OnShowAnimationEnd");
                Animator.RegisterEvent("Hide" + side, Transition, "OnHideAnimationEnd");
            }
            Animator.RegisterEvent("StartGameAnimation", 1f, "OnAnimationIsOver");
            // Burst clips carry two events: particles at 0.1 s, then the end at Transition, so the
            // particle handler runs first.
            Animator.RegisterEvent("BurstGood", 0.1f, "OnBurstGoodTriggerParticles");
            Animator.RegisterEvent("BurstGood", Transition, "OnBurstGoodAnimationIsOver");
            Animator.RegisterEvent("BurstPerfect", 0.1f, "OnBurstPerfectTriggerParticles");
            Animator.RegisterEvent("BurstPerfect", Transition, "OnBurstPerfectAnimationIsOver");
            Animator.RegisterEvent("FadeMissed", Transition, "OnFadeMissedAnimationIsOver");
        }
    }
}
