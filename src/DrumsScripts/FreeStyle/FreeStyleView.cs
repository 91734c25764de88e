/*
 * Free-style drum screen setters: VIP and play-button state, per-drum sprites, background sprite,
 * sibling order, pedal state and player show/hide notices. GetSupportedDrumIds gives the drum ids
 * the view has, while SetDrumSprite accepts any DrumId.
 */
using System.Collections.Generic;
using DrumsScripts.Drums;
using UnityEngine;

namespace DrumsScripts.FreeStyle
{
    public interface FreeStyleView
    {
        void DisplayVipButton(bool display);
        void HighlightPlayButton(bool shouldHighlight);
        List<DrumId> GetSupportedDrumIds();
        void SetDrumSprite(DrumId drumId, Sprite sprite);
        void SetBgSprite(Sprite sprite);
        void SwitchSiblingOrder(bool classic);
        void SetPedalPressed();
        void SetPedalUnpressed();
        void NotifyPlayerScreenShow();
        void NotifyPlayerScreenHide();
    }
}
