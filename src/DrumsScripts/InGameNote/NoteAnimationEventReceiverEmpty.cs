/*
 * Offers the same animation event method names as NoteAnimationEventReceiver with empty bodies, so
 * those animation events find a matching method that does nothing.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.InGameNote
{
    public class NoteAnimationEventReceiverEmpty : MonoBehaviour
    {
        [UsedImplicitly]
        public void OnBurstGoodAnimationIsOver()
        {}

        [UsedImplicitly]
        public void OnBurstPerfectAnimationIsOver()
        {}

        [UsedImplicitly]
        public void OnFadeMissedAnimationIsOver()
        {}

        [UsedImplicitly]
        public void OnBurstGoodTriggerParticles()
        {}

        [UsedImplicitly]
        public void OnBurstPerfectTriggerParticles()
        {}
    }
}
