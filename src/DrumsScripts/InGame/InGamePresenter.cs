/*
 * Runs the in-game loop between the performance manager, the sample manager and the game view.
 * After a sheet loads, its steps wait in a pending list. On each performance advance, steps inside
 * the anticipation window become displayed notes, and notes past their keep-alive time are scored
 * as missed. Drum taps play a sample and, during play, are matched to the first displayed note of
 * that drum to score a hit or a miss. Warm-up, tutorial freezes, pause and back press are
 * coordinated through a warming-up flag and tutorial state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrumsScripts.Audio;
using DrumsScripts.Common;
using DrumsScripts.Drums;
using DrumsScripts.GlobalInput;
using DrumsScripts.i18n;
using DrumsScripts.Performance;
using DrumsScripts.Sample;
using DrumsScripts.Sheet;
using DrumsScripts.Training;

namespace DrumsScripts.InGame
{
    public class InGamePresenter : OnBackPressedListener
    {
        private readonly InGameView _view;
        private readonly SampleManager _sampleManager;
        private readonly PerformanceManager _performanceManager;
        private readonly GlobalInputManager _globalInputManager;
        private readonly LocalizationManager _localizationManager;
        
        /// <summary>
        /// Anticipation is how far ahead of its time a note is created. Keep-alive is how long past
        /// its time a note stays before it counts as missed. Both are compared directly with the
        /// performance clock.
        /// </summary>
        private readonly float _anticipationDuration;
        private readonly float _durationToLiveAfterPlayTime;
        private readonly float _durationNoteValidation;

        /// <summary>
        /// Displayed notes and pending steps are only examined from the front, so both lists are
        /// expected in time order.
        /// </summary>
        private readonly List<DrumViewModel> _currentlyDisplayedNotes;
        private readonly List<SheetStep> _toDisplayNotes;
        /// <summary>
        /// Holds the drum ids that have already frozen the tutorial once. It is cleared on each
        /// warm-up, so a restart freezes again.
        /// </summary>
        private readonly List<DrumId> _alreadyStoppedDrumIdDuringTutorial;

        /// <summary>
        /// Set once the tutorial's first ready signal has shown the third message; reset when a
        /// sheet loads.
        /// </summary>
        private bool _hasSeenFirstTutorialMessage;
        /// <summary>
        /// True from warm-up or resume until OnViewReadyToPlay starts play. While it is set,
        /// TogglePlayPause does nothing and OnBackPressed returns true without pausing.
        /// </summary>
        private bool _isWarmingUpGame;

        public InGamePresenter(InGameView view,
            SampleManager sampleManager,
            PlayerManager playerManager,
            PerformanceManager performanceManager,
            GlobalInputManager globalInputManager,
            LocalizationManager localizationManager,
            float anticipationDuration,
            float durationToLiveAfterPlayTime,
            float durationNoteValidation
            )
        {
            Precondition.CheckNotNull(sampleManager);
            Precondition.CheckNotNull(playerManager);
            Precondition.CheckNotNull(performanceManager);
            Precondition.CheckNotNull(globalInputManager);
            Precondition.CheckNotNull(localizationManager);

            _view = view;
            _sampleManager = sampleManager;
            _performanceManager = performanceManager;
            _globalInputManager = globalInputManager;
            _localizationManager = localizationManager;

            _anticipationDuration = anticipationDuration;
            _durationToLiveAfterPlayTime = durationToLiveAfterPlayTime;
            _durationNoteValidation = durationNoteValidation;


            // Subscriptions start in the constructor, so OnDestroy must be called to release them
            // from the managers.
            _performanceManager.OnPerformanceAdvance += OnTimeAdvanced;
            _performanceManager.OnSheetLoaded += PerformanceManagerOnOnSheetLoaded;
            _performanceManager.OnSheetRestarted += PerformanceManagerOnOnSheetRestarted;

            _currentlyDisplayedNotes = new List<DrumViewModel>();
            _toDisplayNotes = new List<SheetStep>();
            _alreadyStoppedDrumIdDuringTutorial = new List<DrumId>();
            
            _sampleManager.InGameSamplePackChangedEvent += OnInGameSamplePackChanged;
        }

        public void OnDestroy()
        {
            _sampleManager.SamplePlayingStateChangedEvent -= SampleManagerOnSamplePlayingStateChangedEvent;
            _sampleManager.InGameSamplePackChangedEvent -= OnInGameSamplePackChanged;
            _performanceManager.OnPerformanceAdvance -= OnTimeAdvanced;
            _performanceManager.OnSheetLoaded -= PerformanceManagerOnOnSheetLoaded;
            _performanceManager.OnSheetRestarted -= PerformanceManagerOnOnSheetRestarted;
        }
        
        public void OnShown()
        {
            // Registers at pause priority while shown; OnHidden must remove it.
            _globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.Pause);
        }
        
        public void OnHidden()
        {
            _globalInputManager.RemoveOnBackPressedListeners(this);
        }
        
        public bool OnDrumClicked(DrumId drumId)
        {
            // The sample plays on every tap, even when no performance is running; in that case the
            // tap returns true.
            _sampleManager.Play(drumId, SampleManagerPlayOption.InGamePack);

            if (!_performanceManager.IsPlaying())
            {
                return true;
            }
            // Only the first displayed note for this drum, in list order, can be hit. A tap on a
            // drum with no note shown is a miss, even if a note is about to appear, and a matching
            // hit clears any tutorial highlight.
            DrumViewModel firstModelWithGivenId = DrumViewModel.GetFirstModelWithGivenId(drumId, _currentlyDisplayedNotes);
            bool isDrumPressedWhenNoteShown = firstModelWithGivenId != null;
            PerformanceActionResult performanceActionResult;

            if (isDrumPressedWhenNoteShown)
            {
                _view.TutoHighlightDrum(false, DrumId.None, DrumId.None);
                performanceActionResult = _performanceManager.OnDrumClicked(firstModelWithGivenId.Time);
            }
            else
            {
                performanceActionResult = _performanceManager.OnDrumMissClicked();
                _view.DisplayWrongColumn(drumId);
            }
            PerformanceAction performanceAction = performanceActionResult.GetPerformanceAction();
            int scoreIncrementValue = performanceActionResult.GetCurrentScoreIncrement();

            switch (performanceAction)
            {
                // A Bad result leaves the note on screen, so it can still be hit or later expire
                // as missed.
                case PerformanceAction.Bad:
                    break;
                case PerformanceAction.Good:
                    // A Good hit removes the note from the view and from the list, using the score
                    // increment the manager returned.
                    _view.RemoveNote(firstModelWithGivenId, InGameNote.NoteDisapearanceType.Good, scoreIncrementValue);
                    _currentlyDisplayedNotes.Remove(firstModelWithGivenId);
                    _view.DisplayGoodColumn(drumId);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            DisplayPerformanceActionResult(performanceActionResult);
            // Returns false only for a Bad result.
            return performanceAction != PerformanceAction.Bad;
        }

        /// <summary>
        /// Called when a note reaches its time. Training freezes the performance on every call.
        /// Tutorial freezes once per drum id, and for a pair of drums it freezes again unless both
        /// ids were already recorded. Normal play ignores the call.
        /// </summary>
        public void OnGameModeTriggerNoteOnTime(DrumId drumId1, DrumId drumId2 = DrumId.None)
        {
            if (!_performanceManager.IsPlaying())
            {
                return;
            }
            
            switch (_performanceManager.GetCurrentGameMode())
            {
                case GameMode.Training:
                    _performanceManager.Freeze();
                    break;
                case GameMode.Tutorial:
                    if (drumId2 == DrumId.None)
                    {
                        if (_alreadyStoppedDrumIdDuringTutorial.Contains(drumId1))
                        {
                            return;
                        }
                        
                        _alreadyStoppedDrumIdDuringTutorial.Add(drumId1);
                        _performanceManager.Freeze();
                        _view.TutoHighlightDrum(true, drumId1, DrumId.None);
                    }
                    else
                    {
                        // Example: if drumId1 already froze but drumId2 did not, this pair still
                        // freezes and highlights both drums.
                        if (_alreadyStoppedDrumIdDuringTutorial.Contains(drumId1) && _alreadyStoppedDrumIdDuringTutorial.Contains(drumId2))
                        {
                            return;
                        }
                        
                        _alreadyStoppedDrumIdDuringTutorial.Add(drumId1);
                        _alreadyStoppedDrumIdDuringTutorial.Add(drumId2);
                        _performanceManager.Freeze();
                        _view.TutoHighlightDrum(true, drumId1, drumId2);
                    }
                break;
                case GameMode.NormalGame:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
           
        }
        
        public void OnResume()
        {
            // Resuming re-enters warm-up, so play restarts only when OnViewReadyToPlay is called.
            _isWarmingUpGame = true;
            Sheet.Sheet currentLoadedSheet = _performanceManager.GetCurrentLoadedSheet();
            if (currentLoadedSheet == null)
            {
                // A resume without a loaded sheet throws rather than showing an empty title.
                throw new Exception("[OnResume] currentLoadedSheet should no be null");
            }
            _view.ShowStartMessage(_localizationManager.GetLocalizedValue("ingame_start_message_ready"), currentLoadedSheet.GetTitle());
        }

        public void WarmUpGame(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty, GameMode gameMode)
        {
            _isWarmingUpGame = true;
            _performanceManager.LoadPerformance(sheet, sheetDifficulty, -_anticipationDuration, _durationNoteValidation, gameMode);
            _view.DisplayProgress(0);
            _view.ResetItems();
            // The score is hidden in Training, matching DisplayPerformanceActionResult, which
            // skips score and combo updates in that mode.
            _view.ShowScore(gameMode != GameMode.Training);
            _view.DisplayComboLevel(PerformanceCombo.ComboX1);
            _alreadyStoppedDrumIdDuringTutorial.Clear();
            _view.TutoHighlightDrum(false, DrumId.None, DrumId.None);
            // Tutorial shows its first two message parts here; the third comes from
            // OnViewReadyToPlay.
            if (gameMode == GameMode.Tutorial)
            {
                string p1 = _localizationManager.GetLocalizedValue("ingame_start_message_tuto_p1");
                string p2 = _localizationManager.GetLocalizedValue("ingame_start_message_tuto_p2");
                _view.ShowStartMessage(p1, p2);
            }
            else
            {
                string ready = _localizationManager.GetLocalizedValue("ingame_start_message_ready");
                string sheetTitle = sheet.GetTitle();
                _view.ShowStartMessage(ready, sheetTitle);
            }
        }

        public void OnViewReadyToPlay()
        {
            // In Tutorial, the first ready signal only shows the third message, and the next
            // signal clears warm-up and starts play. Other modes start at once.
            if (_performanceManager.GetCurrentGameMode() == GameMode.Tutorial && !_hasSeenFirstTutorialMessage)
            {
                _hasSeenFirstTutorialMessage = true;
                _view.ShowStartMessage(_localizationManager.GetLocalizedValue("ingame_start_message_tuto_p3"), null);
            }
            else
            {
                _isWarmingUpGame = false;
                _performanceManager.Play();
            }
        }

        public GameMode GetCurrentGameMode()
        {
            return _performanceManager.GetCurrentGameMode();
        }
        
        /// <summary>
        /// A restart goes through the full warm-up, including clearing the tutorial freeze list.
        /// </summary>
        private void PerformanceManagerOnOnSheetRestarted(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty, GameMode gameMode)
        {
            WarmUpGame(sheet, sheetDifficulty, gameMode);
        }

        private void PerformanceManagerOnOnSheetLoaded(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty)
        {
            // Both lists are rebuilt from the steps for the chosen difficulty and the score text
            // shows zero. The tutorial message flag is also reset, so a new tutorial shows its
            // third message again.
            _currentlyDisplayedNotes.Clear();
            _toDisplayNotes.Clear();
            _toDisplayNotes.AddRange(sheet.GetSheetMusicSteps(sheetDifficulty));
            _view.DisplayScore($"<b>0</b> {_localizationManager.GetLocalizedValue("ingame_pts").ToUpper()}");
            _view.ResetItems();
            _hasSeenFirstTutorialMessage = false;
        }

        private void Advance(double currentTime)
        {
            // Example: with an anticipation of 2, a step at time 10 is created once currentTime
            // reaches 8. Each Display removes the head, so the loop ends when the next step is
            // still outside the window or the list is empty.
            while (_toDisplayNotes.Count > 0 && ShouldBeDisplayed(currentTime, _toDisplayNotes[0]))
            {
                Display(_toDisplayNotes[0]);
            }

            // Example: with a keep-alive of 0.5, a note at time 10 expires once currentTime
            // reaches 10.5. It is then scored through OnNoteMissed, shown as a wrong column and
            // removed with no score.
            while (_currentlyDisplayedNotes.Count > 0 && ShouldBeRemoved(currentTime, _currentlyDisplayedNotes[0]))
            {
                DrumViewModel currentlyDisplayedNote = _currentlyDisplayedNotes[0];
                PerformanceActionResult performanceActionResult = _performanceManager.OnNoteMissed();
                DisplayPerformanceActionResult(performanceActionResult);
                _view.DisplayWrongColumn(currentlyDisplayedNote.Id);
                Remove(currentlyDisplayedNote, InGameNote.NoteDisapearanceType.Bad, 0);
            }

            // Notes are moved after creation and removal, so new notes are placed and expired ones
            // are already gone in this same call.
            _view.MoveNotes(currentTime);
        }

        private void Remove(DrumViewModel currentlyDisplayedNote, InGameNote.NoteDisapearanceType noteDisapearanceType, int scoreIncrementValue)
        {
            _view.RemoveNote(currentlyDisplayedNote, noteDisapearanceType, scoreIncrementValue);
            _currentlyDisplayedNotes.Remove(currentlyDisplayedNote);
        }

        private bool ShouldBeRemoved(double currentTime, DrumViewModel currentlyDisplayedNote)
        {
            return currentlyDisplayedNote.Time <= currentTime - _durationToLiveAfterPlayTime;
        }

        private void Display(SheetStep sheetMusicStep)
        {
            // The view receives the combo current at the moment the note is created.
            DrumViewModel drumViewModel = new DrumViewModel(sheetMusicStep.GetTime(), sheetMusicStep.GetDrumIds());
            _view.CreateNote(drumViewModel, _performanceManager.GetCurrentCombo());
            _currentlyDisplayedNotes.Add(drumViewModel);
            _toDisplayNotes.Remove(sheetMusicStep);
        }

        private bool ShouldBeDisplayed(double currentTime, SheetStep sheetMusicStep)
        {
            return currentTime + _anticipationDuration >= sheetMusicStep.GetTime();
        }
        
        private void OnTimeAdvanced(double currentTime, double progressPercent)
        {
            Advance(currentTime);
            _view.DisplayProgress(progressPercent);
        }
        
        private void SampleManagerOnSamplePlayingStateChangedEvent(Sample.Sample sample, bool playing)
        {
            
        }
        
        private void DisplayPerformanceActionResult(PerformanceActionResult performanceActionResult)
        {
            // Training mode shows neither combo nor score changes.
            if (_performanceManager.GetCurrentGameMode() == GameMode.Training)
            {
                return;
            }

            // The combo effect is only updated when the result reports a combo change, not on
            // every hit.
            if (performanceActionResult.GetHasComboChanged())
            {
                _view.DisplayComboLevel(performanceActionResult.GetPerformanceCombo());
            }
            
            string displayScore = $"<b>{performanceActionResult.GetCurrentScore()}</b> {_localizationManager.GetLocalizedValue("ingame_pts").ToUpper()}";
            _view.DisplayScore(displayScore);
        }
        
        private void OnInGameSamplePackChanged()
        {
            // Passes the new pack id so the view can sync its drum containers.
            _view.SyncDrumContainerWithLoadedSamplePack(_sampleManager.GetInGameSamplePackId());
        }

        public void TogglePlayPause()
        {
            // Ignored until a performance is loaded, and while warming up.
            if(_performanceManager.IsLoaded() && !_isWarmingUpGame)
            {
                if (_performanceManager.IsPlaying())
                {
                    _performanceManager.Pause();
                }
                else
                {
                    _performanceManager.Play();
                }
            }
        }

        public bool OnBackPressed()
        {
            // Returns true when nothing is loaded, during warm-up, or after pausing a running
            // performance. It returns false only when a loaded performance outside warm-up is not
            // playing.
            if (!_performanceManager.IsLoaded() || _isWarmingUpGame)
            {
                return true;
            }

            if (_performanceManager.IsPlaying())
            {
                _performanceManager.Pause();
                return true;
            }

            return false;
        }
    }
}
