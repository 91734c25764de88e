/*
 * Receives the animation events raised by the note's animator and forwards each one, under the
 * same method name, to the assigned NoteView, which does the actual work.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.InGameNote
{
    public class NoteAnimationEventReceiver : MonoBehaviour
    {
        public NoteView NoteView;

        /// <summary>
        /// UsedImplicitly marks these as reached by name from animation events rather than from
        /// code.
        /// </summary>
        [UsedImplicitly]
        public void OnBurstGoodAnimationIsOver()
        {
            NoteView.OnBurstGoodAnimationIsOver();
        }

        [UsedImplicitly]
        public void OnBurstPerfectAnimationIsOver()
        {
            NoteView.OnBurstPerfectAnimationIsOver();
        }

        [UsedImplicitly]
        public void OnFadeMissedAnimationIsOver()
        {
            NoteView.OnFadeMissedAnimationIsOver();
        }

        [UsedImplicitly]
        public void OnBurstGoodTriggerParticles()
        {
            NoteView.OnBurstGoodTriggerParticles();
        }

        [UsedImplicitly]
        public void OnBurstPerfectTriggerParticles()
        {
            NoteView.OnBurstPerfectTriggerParticles();
        }
    }
}
