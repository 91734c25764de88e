/*
 * Shows a frame-rate readout: each time the screen becomes Showing, a sampling coroutine restarts
 * and updates the label every quarter second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.Monitoring
{
    public class MonitoringScreen : Screen.ScreenBehaviour
    {
        public Text FpsText;

        private const float Frequency = 0.25f;

        private Coroutine _fpsCoroutine;

        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();

            var visibility = GetVisibility();
            if (visibility == Visibility.Showing)
            {
                // Stopping any earlier loop keeps a single coroutine writing to the label.
                if (_fpsCoroutine != null)
                {
                    StopCoroutine(_fpsCoroutine);
                }
                _fpsCoroutine = StartCoroutine(FpsCoroutine());
            }
        }

        private IEnumerator FpsCoroutine()
        {
            for (;;)
            {
                //Measure
                int lastFrameCount = Time.frameCount;
                float lastTime = Time.realtimeSinceStartup;

                yield return new WaitForSeconds(Frequency);

                //Calculate
                float timeSpan = Time.realtimeSinceStartup - lastTime;
                int frameCount = Time.frameCount - lastFrameCount;

                // Display it
                int framePerSec = Mathf.RoundToInt(frameCount / timeSpan);
                FpsText.text = framePerSec + " fps";
            }
        }
    }
}
