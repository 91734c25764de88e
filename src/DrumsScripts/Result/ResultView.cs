/*
 * End-of-song result screen: text fields, an animated score and star fill, a reward-video toggle
 * and quality backgrounds. It does not extend Screen, so its Show and Hide take no orientation.
 */
using DrumsScripts.Screen;
using UnityEngine;

namespace DrumsScripts.Result
{
    public interface ResultView
    {
        void Show();

        void Hide();

        void DisplayInfos(string title, string subtitle, string bestScore, string completionPercentage, bool hasBeatenBestScore);

        /// <summary>
        /// stars is a float, matching ComputeStarsForSheetAndScore, so a fractional value can be
        /// passed.
        /// </summary>
        void StartResultAnimation(int score, float stars, bool hasBeatenBestScore);

        void SetNextRewardVideoVisibility(bool visible);

        void StopResultAnimation();

        void SetStarsSprite(Sprite starSprite);

        void SetHighQualityBackgroundVisibility(bool visible);

        void SetLowQualityBackgroundVisibility(bool visible);
    }
}
