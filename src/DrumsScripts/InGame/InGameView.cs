/*
 * A time-driven game view. MoveNotes positions notes for a given time, notes are created with a
 * combo and removed with a score increment, and columns flash good or wrong per drum. Progress,
 * score and combo are displayed through their own setters.
 */
using System.Collections.Generic;
using DrumsScripts.Drums;
using DrumsScripts.Performance;
using DrumsScripts.InGameNote;
using DrumsScripts.Sample;

namespace DrumsScripts.InGame
{
    public interface InGameView
    {
        /// <summary>
        /// A settable Action taking a list of upcoming drum ids. Assigning it replaces the earlier
        /// handler, unlike subscribing to an event.
        /// </summary>
        System.Action<List<DrumId>> OnNextDrumIdsToBePlayed { get; set; }
        
        void MoveNotes(double currentTime);

        void RemoveNote(DrumViewModel drumViewModel, NoteDisapearanceType disapearanceType, int scoreIncrementValue);

        void CreateNote(DrumViewModel drumViewModel, PerformanceCombo performanceCombo);

        void DisplayGoodColumn(DrumId drumId);

        void DisplayWrongColumn(DrumId drumId);

        void DisplayProgress(double progressPercent);

        /// <summary>
        /// Score arrives preformatted as a string.
        /// </summary>
        void DisplayScore(string score);

        void DisplayComboLevel(PerformanceCombo performanceCombo);

        void ShowStartMessage(string text, string subtext);

        void ResetItems();

        void ShowScore(bool isVisible);
        
        /// <summary>
        /// Both drum ids default to DrumId.None (-1), so one drum, two drums or none can be passed.
        /// </summary>
        void TutoHighlightDrum(bool visible, DrumId drumId1 = DrumId.None, DrumId drumId2 = DrumId.None);

        void SyncDrumContainerWithLoadedSamplePack(SamplePackId samplePackId);
        
        void OnResume();
    }
}
