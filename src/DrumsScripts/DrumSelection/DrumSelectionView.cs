/*
 * Lists drum packs and tracks the current one, toggles background quality and list inertia, and
 * updates one pack's locked state without repopulating the list.
 */
using DrumsScripts.Screen;
using static DrumsScripts.Screen.ScreenBehaviour;
using DrumsScripts.Sample;
using DrumsScripts.UnlockSamplePack;
using System.Collections.Generic;

namespace DrumsScripts.DrumSelection
{
    public interface DrumSelectionView : Screen.Screen
    {
        /// <summary>
        /// Receives the packs, the current pack id, the unlock manager and the click listener
        /// together, so items are built with both lock state and click handling.
        /// </summary>
        void DisplayDrumPacks(List<SamplePack> samplePacks, SamplePackId currentSamplePackId, 
            UnlockSamplePackManager unlockSamplePackManager, 
            DrumSelectionItemViewBehaviour.PackClickedListener listener);
        /// <summary>
        /// Takes both the id and the list index of the current pack, so callers must pass a
        /// matching pair; for example, the id at index 2 with index 2.
        /// </summary>
        void SetCurrentSamplePackId(SamplePackId currentSamplePackId, int currentSamplePackIndex);
        void SetHighQualityBackgroundVisibility(bool visible);
        void SetLowQualityBackgroundVisibility(bool visible);
        void EnableListInertia();
        void DisableListInertia();
        void ChangeSamplePackAvailabilityStatus(SamplePackId samplePackId, bool isPackUnlocked);
        Visibility GetScreenVisibility();
    }
}
