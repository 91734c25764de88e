/*
 * One drum-pack item: title, sprite, pack type together with its unlocked flag, a selected mark,
 * and a call that reports a click for a given pack.
 */
using static DrumsScripts.Screen.ScreenBehaviour;
using DrumsScripts.Sample;
using UnityEngine;

namespace DrumsScripts.DrumSelection
{
    public interface DrumSelectionItemView
    {
        void SetTitle(string title);
        void SetPackSprite(Sprite packSprite);
        void SetSamplePackType(SamplePackType samplePackType, bool isSamplePackUnlocked);
        void SetSelectedVisibility(bool visible);
        void NotifyListenerPackClicked(SamplePack samplePack);
    }
}
