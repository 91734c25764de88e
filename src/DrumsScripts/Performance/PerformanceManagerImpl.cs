/*
 * Drives one drum-sheet performance. LoadPerformance sets up the music, samples, timer and
 * scoring. After that, Play, Pause, Freeze, UnFreeze, Restart and Stop move the timer and the
 * music player together. Timer ticks arrive through OnTimeAdvance, which starts the music once
 * time reaches zero and reports progress. Drum hits and misses are graded against the timer and
 * passed to the score manager. When the player reports end of file during play, SheetEnd stops
 * everything, saves scores, sends a report and raises OnSheetEnded. Play and Restart throw if no
 * sheet has been loaded.
 */
using System;
using DrumsScripts.Audio;
using DrumsScripts.Common;
using DrumsScripts.Event;
using DrumsScripts.Rating;
using DrumsScripts.Sample;
using DrumsScripts.Score;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using DrumsScripts.TimePackage;
using DrumsScripts.Training;

namespace DrumsScripts.Performance
{
    public class PerformanceManagerImpl : PerformanceManager
    {
        // Dependencies.
        private readonly TimeManager _timeManager;
        private readonly PlayerManager _playerManager;
        private readonly ScoreManager _scoreManager;
        private readonly EventManager _eventManager;
        private readonly InAppManager _inAppManager;
        private readonly RatingManager _ratingManager;
        private readonly SampleManager _sampleManager;

        // State.
        private Sheet.Sheet _currentLoadedSheet;
        private SheetDifficulty _currentSheetDifficulty;
        /// <summary>
        /// Count of hits inside the validation window; together with _failedStep it gives the end
        /// accuracy and the game report figures.
        /// </summary>
        private int _succeededStep;
        /// <summary>
        /// Counts hits outside the window and notes passed unplayed; miss-clicks with no note do
        /// not add to it.
        /// </summary>
        private int _failedStep;
        /// <summary>
        /// False until the music has been started for the current run of the timer; Pause, Freeze,
        /// Stop and Restart clear it so that the next tick at or past zero starts the music again.
        /// </summary>
        private bool _isWarmUpEnded;
        /// <summary>
        /// Length used for progress and the end cutoff; it is set from the sheet, then replaced by
        /// the player's total time once the music file has loaded.
        /// </summary>
        private float _durationTime;
        /// <summary>
        /// Full width of the timing window around a note; a hit counts as good within half of it on
        /// either side.
        /// </summary>
        private float _durationNoteValidation;
        /// <summary>
        /// Timer position used on load and restart; a negative value gives a silent lead-in,
        /// because the music only starts when a tick reaches zero.
        /// </summary>
        private float _resetTime;
        private GameMode _gameMode;
        /// <summary>
        /// End of file only ends the sheet while this is set.
        /// </summary>
        private bool _isPlaying;
        /// <summary>
        /// Set by Freeze; while it is set, Play marks the performance as playing without starting
        /// the timer.
        /// </summary>
        private bool _isFreezed;

        // Events.
        public event Action<Sheet.Sheet, SheetDifficulty> OnSheetLoaded;
        public event Action<Sheet.Sheet, SheetDifficulty, GameMode> OnSheetRestarted;
        public event Action<Sheet.Sheet, SheetDifficulty> OnSheetPlayed;
        public event Action<Sheet.Sheet> OnSheetPaused;
        public event Action<EndPerformanceResult> OnSheetEnded;
        public event Action<double, double> OnPerformanceAdvance;

        public PerformanceManagerImpl(TimeManager timeManager, PlayerManager playerManager, ScoreManager scoreManager, 
                                      EventManager eventManager, InAppManager inAppManager, RatingManager ratingManager, 
                                      SampleManager sampleManager)
        {
            Precondition.CheckNotNull(timeManager);
            Precondition.CheckNotNull(playerManager);
            Precondition.CheckNotNull(scoreManager);
            Precondition.CheckNotNull(eventManager);
            Precondition.CheckNotNull(inAppManager);
            Precondition.CheckNotNull(ratingManager);
            Precondition.CheckNotNull(sampleManager);

            _timeManager = timeManager;
            _playerManager = playerManager;
            _scoreManager = scoreManager;
            _eventManager = eventManager;
            _inAppManager = inAppManager;
            _ratingManager = ratingManager;
            _sampleManager = sampleManager;

            // Both subscriptions last for the object's lifetime: time ticks drive warm-up and
            // progress, and the player's end of file ends the sheet.
            _timeManager.OnCurrentTimeAdvanced += OnTimeAdvance;
            _playerManager.MusicEndOfFileReached += OnMusicEndOfFileReached;
        }

        public void LoadPerformance(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty, float resetTime, float durationNoteValidation, GameMode gameMode)
        {
            Precondition.CheckNotNull(sheet);

            _gameMode = gameMode;
            // Training mutes the backing music; every other mode plays it at full volume.
            _playerManager.SetMusicVolume(_gameMode == GameMode.Training ? 0 : 1);

            _durationTime = sheet.GetDuration();

            _currentLoadedSheet = sheet;
            _currentSheetDifficulty = sheetDifficulty;
            _resetTime = resetTime;
            _durationNoteValidation = durationNoteValidation;

            _timeManager.Reset(resetTime);
            
            var fileNameWithExtension = sheet.GetAccFileName();
            // Runs when the music has loaded; the player's measured length replaces the sheet
            // duration, so progress and the cutoff in OnTimeAdvance follow the real audio.
            Action onMusicEndOfFile = () =>
                                      {
                                          _durationTime = (float) _playerManager.GetPlayerTotalTime();
                                      };

            // External sheets load their music through the external path and all others through
            // the internal one, with the same callback.
            if (sheet is ExternalSheet)
            {
                _playerManager.LoadExternalMusic(fileNameWithExtension, onMusicEndOfFile);
            }
            else
            {
                _playerManager.LoadInternalMusic(fileNameWithExtension, onMusicEndOfFile);
            }

            SamplePackId samplePackId = sheet.GetDrumPackId();
            _sampleManager.SetInGameSamplePack(samplePackId);

            // Music is held paused and the warm-up flag is cleared, so sound only begins when a
            // timer tick reaches zero after Play.
            _playerManager.PauseMusic();
            _isWarmUpEnded = false;

            // Starts a fresh score measure and zeroes both step counters, so accuracy covers this
            // load only.
            _scoreManager.StartScoreMeasure(sheet.GetId(), sheetDifficulty);
            _failedStep = 0;
            _succeededStep = 0;

            _isPlaying = false;
            _isFreezed = false;

            if (OnSheetLoaded != null)
            {
                OnSheetLoaded.Invoke(_currentLoadedSheet, sheetDifficulty);
            }
        }

        public Sheet.Sheet GetCurrentLoadedSheet()
        {
            return _currentLoadedSheet;
        }

        public void Play()
        {
            if (_currentLoadedSheet == null)
            {
                throw new Exception("Call LoadPerformance before the play.");
            }

            _isPlaying = true;

            // A frozen performance stays still on Play; the timer resumes only through UnFreeze,
            // for instance on a hit in Training or Tutorial.
            if (!_isFreezed)
            {
                _timeManager.Play();
            }
            
            if (OnSheetPlayed != null)
            {
                OnSheetPlayed.Invoke(_currentLoadedSheet, _currentSheetDifficulty);
            }
        }

        public bool IsPlaying()
        {
            return _isPlaying;
        }

        public bool IsLoaded()
        {
            return _currentLoadedSheet != null;
        }

        public void Pause()
        {
            // Returns early when not playing, so OnSheetPaused is raised once per pause.
            if (!IsPlaying())
            {
                return;
            }

            _isPlaying = false;

            _timeManager.Pause();
            _playerManager.PauseMusic();
            // Cleared so that after Play restarts the timer, the next tick at or past zero resumes
            // the music.
            _isWarmUpEnded = false;

            if (OnSheetPaused != null)
            {
                OnSheetPaused.Invoke(_currentLoadedSheet);
            }
        }

        /// <summary>
        /// Halts the timer and stops the music without raising any event; SheetEnd calls it first,
        /// so a later end of file is ignored.
        /// </summary>
        public void Stop()
        {
            _isPlaying = false;

            _timeManager.Pause();
            _playerManager.StopMusic();
            _isWarmUpEnded = false;
            _isFreezed = false;
        }

        /// <summary>
        /// Unlike Pause, it leaves _isPlaying unchanged and raises no event; only the timer and the
        /// music halt.
        /// </summary>
        public void Freeze()
        {
            _timeManager.Pause();
            _playerManager.PauseMusic();
            _isFreezed = true;
            _isWarmUpEnded = false;
        }

        public void UnFreeze()
        {
            _timeManager.Play();
            _playerManager.PlayMusic();
            _isFreezed = false;
            // UnFreeze starts the music itself, so the flag is set to keep OnTimeAdvance from
            // calling PlayMusic again.
            _isWarmUpEnded = true;
        }

        public void Restart()
        {
            if (_currentLoadedSheet == null)
            {
                throw new Exception("Call LoadPerformance before the play.");
            }

            _isFreezed = false;
            _isWarmUpEnded = false;
            _isPlaying = true;

            // The timer goes back to the load-time reset value and the music to its start, paused;
            // the first tick at or past zero starts the music again.
            _timeManager.Reset(_resetTime);
            _playerManager.PauseMusic();
            _playerManager.SeekMusic(0f);

            if (OnSheetRestarted != null)
            {
                OnSheetRestarted.Invoke(_currentLoadedSheet, _currentSheetDifficulty, _gameMode);
            }
        }

        public PerformanceCombo GetCurrentCombo()
        {
            ComboState currentCombo = _scoreManager.GetCurrentScoreCombo();

            return ConvertToPerformanceCombo(currentCombo);
        }

        public PerformanceActionResult OnDrumClicked(float drumClickedTime)
        {
            // In Training and Tutorial a hit lifts a freeze before it is graded, so later timing
            // is measured against a running timer.
            if (_gameMode == GameMode.Training || _gameMode == GameMode.Tutorial)
            {
                if (_isFreezed)
                {
                    UnFreeze();
                }
            }

            // The timing error is the absolute gap between the hit and the timer's current time,
            // so early and late hits are treated the same.
            double userDurationAbs = Math.Abs(drumClickedTime - _timeManager.GetCurrentTime());
            ScoreIncrement scoreIncrement = ComputeScoreIncrement(userDurationAbs);

            return IncrementScore(scoreIncrement);
        }

        public PerformanceActionResult OnDrumMissClicked()
        {
            // A miss-click scores as bad but leaves both step counters unchanged, unlike a missed
            // note.
            return IncrementScore(ScoreIncrement.ScoreIncrementBad);
        }

        public PerformanceActionResult OnNoteMissed()
        {
            _failedStep++;

            return IncrementScore(ScoreIncrement.ScoreIncrementBad);
        }

        public GameMode GetCurrentGameMode()
        {
            return _gameMode;
        }

        /// <summary>
        /// Applies the increment in the score manager, then builds the result from the points this
        /// increment gave, the new total, the combo level after it and whether the combo changed.
        /// </summary>
        private PerformanceActionResult IncrementScore(ScoreIncrement scoreIncrement)
        {
            ScoreIncrementResult scoreIncrementResult = _scoreManager.IncrementScore(scoreIncrement);
            int scoreIncrementValue = scoreIncrementResult.GetCurrentScoreIncrement();
            PerformanceAction action = ConvertToPerformanceAction(scoreIncrement);
            int currentTotalScore = _scoreManager.GetCurrentScore();
            ComboState newState = scoreIncrementResult.GetCurrentCombo();
            PerformanceCombo performanceCombo = ConvertToPerformanceCombo(newState);
            bool hasComboChanged = scoreIncrementResult.HasComboChanged();

            return new PerformanceActionResult(action, currentTotalScore, scoreIncrementValue,
                                               performanceCombo, hasComboChanged);
        }

        private void OnTimeAdvance(double delta, double currentTime)
        {
            // Starts the music on the first tick at or past zero after a load, pause, freeze or
            // restart; ticks before zero form a silent lead-in.
            if (!_isWarmUpEnded && currentTime >= 0)
            {
                _playerManager.PlayMusic();
                _isWarmUpEnded = true;
            }

            // Ticks past the duration report nothing, so the reported fraction never exceeds 1.
            if (currentTime > _durationTime)
            {
                return;
            }

            if (OnPerformanceAdvance != null)
            {
                // Reports the time and the fraction played: 30 of 120 seconds gives 0.25, and
                // lead-in ticks give a negative fraction.
                OnPerformanceAdvance.Invoke(currentTime, currentTime / _durationTime);
            }
        }

        private void OnMusicEndOfFileReached()
        {
            // End of file only ends the sheet during play, so a paused or stopped player reaching
            // the end gives no result.
            if (!_isPlaying)
            {
                return;
            }

            SheetEnd();
        }

        private void SheetEnd()
        {
            // Stop comes first, so _isPlaying is false and a repeated end of file is ignored.
            Stop();

            string sheetId = _currentLoadedSheet.GetId();
            int score = _scoreManager.GetCurrentScore();
            float stars = _scoreManager.ComputeStarsForSheetAndScore(
                _currentLoadedSheet, _currentSheetDifficulty, score
            );
            // The cast makes this a floating-point share of graded steps that succeeded: 3 good
            // and 1 failed gives 0.75.
            float accuracy = (float) _succeededStep / (_succeededStep + _failedStep);

            // The best score is read before and after saving: the earlier value decides the
            // new-best flag, and the later one is the best shown in the result.
            int previousBestScore = _scoreManager.GetBestScoreForSheetId(sheetId, _currentSheetDifficulty);

            _scoreManager.SaveScores(accuracy);

            int newBestScore = _scoreManager.GetBestScoreForSheetId(sheetId, _currentSheetDifficulty);

            // The report and the rating tracking run whether or not anything listens to
            // OnSheetEnded.
            SendGameReport(score);
            
            _ratingManager.TrackPerformanceFinished();
            
            if (OnSheetEnded == null)
            {
                return;
            }
            
            EndPerformanceResult endPerformanceResult = new EndPerformanceResult(
                _currentLoadedSheet,
                _currentSheetDifficulty,
                score,
                newBestScore,
                stars,
                accuracy,
                score > previousBestScore
            );
            OnSheetEnded.Invoke(endPerformanceResult);
        }

        private void SendGameReport(int score)
        {
            _eventManager.SendGameReport(EventGameReport.Create(
                _currentLoadedSheet,
                _gameMode == GameMode.Tutorial,
                _gameMode == GameMode.Training, 
                _inAppManager.IsSubscribe(),
                score,
                _succeededStep,
                _failedStep,
                _currentSheetDifficulty                
            ));
        }

        private ScoreIncrement ComputeScoreIncrement(double userDurationAbs)
        {
            // A hit is good only within half the validation window on either side. With 0.2 the
            // limit is 0.1, so an error of 0.08 is good, 0.12 is bad, and exactly 0.1 is good.
            // Each call also counts one succeeded or failed step.
            if (userDurationAbs > _durationNoteValidation / 2)
            {
                _failedStep++;

                return ScoreIncrement.ScoreIncrementBad;
            }

            _succeededStep++;

            return ScoreIncrement.ScoreIncrementGood;
        }

        /// <summary>
        /// Any increment other than bad or good throws.
        /// </summary>
        private static PerformanceAction ConvertToPerformanceAction(ScoreIncrement scoreIncrement)
        {
            switch (scoreIncrement)
            {
                case ScoreIncrement.ScoreIncrementBad:
                    return PerformanceAction.Bad;
                case ScoreIncrement.ScoreIncrementGood:
                    return PerformanceAction.Good;
                default:
                    throw new ArgumentOutOfRangeException("scoreIncrement", scoreIncrement, null);
            }
        }

        /// <summary>
        /// Maps the five combo levels one to one; any other value throws.
        /// </summary>
        private static PerformanceCombo ConvertToPerformanceCombo(ComboState comboState)
        {
            switch (comboState)
            {
                case ComboState.ScoreComboX1:
                    return PerformanceCombo.ComboX1;
                case ComboState.ScoreComboX2:
                    return PerformanceCombo.ComboX2;
                case ComboState.ScoreComboX3:
                    return PerformanceCombo.ComboX3;
                case ComboState.ScoreComboX4:
                    return PerformanceCombo.ComboX4;
                case ComboState.ScoreComboX5:
                    return PerformanceCombo.ComboX5;
                default:
                    throw new ArgumentOutOfRangeException("comboState", comboState, null);
            }
        }
    }
}
