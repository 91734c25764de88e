/*
 * Runs the falling-note drum gameplay screen: it builds a fixed set of coloured columns, spawns
 * pooled note and linker objects, scrolls them and passes drum taps and screen show/hide events to
 * an InGamePresenter created in Awake. Every note is a child of one moving parent, so MoveNotes
 * only shifts that parent each frame while each note keeps the local y set in CreateNote. Notes
 * and the linkers joining notes of equal time share one ordered list, where a linker carries
 * DrumId.None. A drum's index in the ordered _drums list is also its column index, for both note x
 * positions and the column views. Start must run before CreateNote or the column display calls,
 * since it creates the pools, widths and columns they use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Audio;
using DrumsScripts.Common;
using DrumsScripts.Devices;
using DrumsScripts.Drums;
using DrumsScripts.DrumsScene;
using DrumsScripts.GlobalInput;
using DrumsScripts.i18n;
using DrumsScripts.InGameColumn;
using DrumsScripts.InGameNote;
using DrumsScripts.Performance;
using DrumsScripts.Sample;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Training;
using DrumsScripts.Utils;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DrumsScripts.InGame
{
    /// <summary>
    ///     In charge of Drums Screen.
    ///     Only one instance of this behaviour only should be included in Drums Scene, and be attached to DrumsScreenCanvas
    /// </summary>
    public class InGameScreenBehaviour : ScreenBehaviour, InGameView, InGameScreen
    {
        /// <summary>
        /// Number of note objects the notes pool is created with in Start.
        /// </summary>
        private const int NbNoteInPool = 30;
        /// <summary>
        /// Tolerance in seconds: a note counts as reached once currentTime is above its time minus
        /// this value, and training treats two notes within it as simultaneous.
        /// </summary>
        private const float EpsilonoCompareNoteTime = 0.005f;
        public Canvas Canvas;
        public Canvas BgCanvas;
        public Camera Camera;

        /// <summary>
        /// Reordered in Start and in SyncDrumContainerWithLoadedSamplePack into the fixed order of
        /// OrderDrumViewList, so a drum's index here is its column index.
        /// </summary>
        [Header("Drums")] [SerializeField] private List<DrumView> _drums;
        /// <summary>
        /// Added back to a linker's x scale in CreateLinker, so a larger value makes linkers reach
        /// further under the notes they join.
        /// </summary>
        [SerializeField] private float _linkerMarginsHorizontal;
        [FormerlySerializedAs("_comboController")]
        [Header("Combo")] [SerializeField] private InGameComboController _inGameComboController;
        [SerializeField] private RectTransform _comboRectTransform;
        [Header("Note Scrolling")] [SerializeField] private RectTransform _displayZone;
        [SerializeField] private CanvasScaler _drumsScreenCanvasScaler;
        [SerializeField] private RectTransform _columnContainer;
        [FormerlySerializedAs("_drumsColumnViewPrefab")]
        [SerializeField] private InGameColumnView _inGameColumnViewPrefab;
        [SerializeField] private GameObject _linkerPrefab;
        [SerializeField] private NoteView _notePrefab;
        [SerializeField] private GameObject _notesMovingParent;
        [SerializeField] private List<DrumContainerMonoBehaviour> _drumContainers;

        /// <summary>
        /// Seconds a note takes to scroll the full display height; it sets the scroll speed in
        /// MoveNotes and CreateNote and is also passed to the presenter.
        /// </summary>
        [SerializeField] private float _anticipationTime;
        /// <summary>
        /// Number of columns drawn by DrawColumnBg; each column indexes the three colour lists,
        /// which Awake requires to hold exactly 7 entries.
        /// </summary>
        [SerializeField] private int _nbColumn;
        [SerializeField] private float _durationNoteValidation;
        [SerializeField] private float _noteContainerSideMargin;
        [SerializeField] private float _noteContainerSideMarginIphoneX;
        [SerializeField] private List<Color> _colorNoteList;
        [SerializeField] private List<Color> _colorColumnComboX5FireList;
        [SerializeField] private List<float> _colorColumnRaysAlphaList;
        [SerializeField] private Image _progressImage;
        [SerializeField] private Text _score;
        [SerializeField] private StartGameMessage _startMessage;
        [SerializeField] private Animator _startMessageAnimator;
        [SerializeField] private GameObject _togglePlayPauseButton;

        private InGamePresenter _presenter;
        private DrumColorManager _drumColorManager;
        private Pool _linkerPool;
        private float _columnContainerHeight;
        private float _columnContainerWidth;
        private float _displayWidth;
        private float _displayHeight;
        private float _columnSize;
        private ApplicationConfigManager _applicationConfigManager;
        private Pool _notesPool;
        private PerformanceCombo _performanceCombo;
        /// <summary>
        /// Notes and linkers on screen, in creation order; CreateNote and CreateLinker read its
        /// last entries to find the element created just before.
        /// </summary>
        private List<InternalMovingObject> _displayedElements;
        private readonly List<InGameColumnView> _columns = new List<InGameColumnView>();
        /// <summary>
        /// Notes that RemoveNote took off the list, mapped to the Time.time of removal; MoveNotes
        /// holds them still on screen until two seconds have passed.
        /// </summary>
        private readonly Dictionary<NoteView, float> _noteViewPositionToMaintain = new Dictionary<NoteView, float>();
        private static readonly int ShowStartMessageAnimation = Animator.StringToHash("StartGameAnimation");


        public Action<List<DrumId>> OnNextDrumIdsToBePlayed { get; set; }

        /// <summary>
        /// Checks the colour lists before anything else, so a wrongly sized list fails at load
        /// rather than with an index error in DrawColumnBg.
        /// </summary>
        protected void Awake()
        {
            if (_colorNoteList.Count != 7)
            {
                throw new Exception("_colorNoteList should contains 7 elements");
            }

            if (_colorColumnComboX5FireList.Count != 7)
            {
                throw new Exception("_colorColumnComboX5FireList should contains 7 elements");
            }

            if (_colorColumnRaysAlphaList.Count != 7)
            {
                throw new Exception("_colorColumnRaysAlphaList should contains 7 elements");
            }

            Precondition.CheckNotNull(_inGameColumnViewPrefab);

            _applicationConfigManager = ApplicationGraph.GetApplicationConfigManager();
            _displayedElements = new List<InternalMovingObject>();

            // The start message stays hidden until ShowStartMessage; the end of its animation
            // tells the presenter the view is ready to play.
            _startMessage.OnEnterAnimationIsOver += OnEnterAnimationIsOver;
            _startMessage.gameObject.SetActive(false);

            _drumColorManager = DrumsSceneGraph.GetDrumColorManager();
            SampleManager sampleManager = DrumsSceneGraph.GetSampleManager();
            PlayerManager playerManager = DrumsSceneGraph.GetPlayerManager();
            PerformanceManager performanceManager = DrumsSceneGraph.GetPerformanceManager();
            GlobalInputManager inputManager = DrumsSceneGraph.GetGlobalInputManager();
            LocalizationManager localizationManager = ApplicationGraph.GetLocalizationManager();

            // The presenter receives the anticipation time, a tenth of it and the note validation
            // duration.
            _presenter = new InGamePresenter(this, sampleManager, playerManager, performanceManager,
                inputManager, localizationManager, _anticipationTime, _anticipationTime / 10,
                _durationNoteValidation);
        }

        private void OnDestroy()
        {
            _presenter.OnDestroy();
        }

        /// <summary>
        /// Order matters: drums are ordered first, then the display zone is resized, and the pools
        /// and sizes must exist before DrawColumnBg reads _displayWidth and _columnSize.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            // init drums
            List<DrumView> orderedDrumViewList = OrderDrumViewList(_drums);
            _drums.Clear();
            _drums.AddRange(orderedDrumViewList);

            // init canvas display sizes
            float newWidth = GetWidthWorld();
            // The display zone takes the screen width in world units, and the column container and
            // combo area are matched to it.
            _displayZone.sizeDelta = new Vector2(newWidth, _displayZone.sizeDelta.y);
            _columnContainer.sizeDelta = _displayZone.sizeDelta;
            _columnContainer.localPosition = _displayZone.localPosition;
            _comboRectTransform.sizeDelta = new Vector2(newWidth, _comboRectTransform.sizeDelta.y);

            // A CanvasScaler match of 1 scales this canvas by screen height only.
            if (IsIphoneWithNotch())
            {
                _drumsScreenCanvasScaler.matchWidthOrHeight = 1f;
            }



            _notesPool = new Pool(_notePrefab.gameObject, NbNoteInPool, _notesMovingParent.transform);
            _linkerPool = new Pool(_linkerPrefab, 10, _notesMovingParent.transform);

            // Side margins are removed from both edges; for example a 700 wide zone with margin 50
            // gives _displayWidth 600 and, with 7 columns, _columnSize of about 85.7.
            _displayWidth = _displayZone.rect.width - ComputeNoteContainerSideMargin() * 2;
            _displayHeight = _displayZone.rect.height;
            _columnSize = _displayWidth / _nbColumn;

            DrawColumnBg();
        }

        /// <summary>
        /// Both canvases are enabled before Show so the screen is visible when the presenter warms
        /// up the game.
        /// </summary>
        public void ShowDrumsScreen(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty, GameMode gameMode,
            ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom)
        {
            Canvas.enabled = true;
            BgCanvas.enabled = true;
            Show(orientation);
            WarmUpGame(sheet, sheetDifficulty, gameMode);
        }

        /// <summary>
        /// Only the Showing and Hiding states are forwarded; other visibility states do nothing
        /// here.
        /// </summary>
        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();

            switch (GetVisibility())
            {
                case Visibility.Showing:
                    _presenter.OnShown();
                    break;
                case Visibility.Hiding:
                    _presenter.OnHidden();
                    break;
            }
        }

        /// <summary>
        /// Disables both canvases and hides with ScreenTransitionOrientation.None, whatever
        /// orientation is passed in.
        /// </summary>
        public void HideDrumsScreen(ScreenTransitionOrientation orientation)
        {
            Canvas.enabled = false;
            BgCanvas.enabled = false;
            Hide(ScreenTransitionOrientation.None);
        }

        [UsedImplicitly]
        public void TogglePlayPause()
        {
            _presenter.TogglePlayPause();
        }

        /// <summary>
        /// Scrolls the parent down at displayHeight/anticipationTime units per second; with height
        /// 1000 and anticipation 2, at time 3 the parent sits at -2000, so a note created for time
        /// 3 (local y 1500) is at -500, the lower edge, and a note for time 5 is at +500, the upper
        /// edge.
        /// </summary>
        public void MoveNotes(double currentTime)
        {
            float speed = -_displayHeight / _anticipationTime;
            Vector3 position = _notesMovingParent.transform.localPosition;
            float oldY = position.y;
            position.y = (float)(speed * currentTime - _displayHeight / 2);
            _notesMovingParent.transform.localPosition = position;

            // god mod
            if (_applicationConfigManager.IsGodModActivated())
            {
                TriggerGodModDrumClick(currentTime);
            }

            // training or tutorial
            if (_presenter.GetCurrentGameMode() == GameMode.Training ||
                _presenter.GetCurrentGameMode() == GameMode.Tutorial)
            {
                CheckIfGameShouldStopInTrainingOrTutoMode(currentTime);
            }



            // Points earned notes for ~2secs
            foreach (NoteView noteView in _noteViewPositionToMaintain.Keys.ToList())
            {
                if (Time.time > _noteViewPositionToMaintain[noteView] + 2f)
                {
                    _noteViewPositionToMaintain.Remove(noteView);
                }
                else
                {
                    Vector3 nextPosition = noteView.transform.localPosition;
                    // Adds the parent's movement for this frame back onto the note, cancelling the
                    // scroll so a removed note stays put while its end animation plays.
                    nextPosition.y = oldY - position.y + nextPosition.y;
                    noteView.transform.localPosition = nextPosition;
                }
            }
        }

        /// <summary>
        /// Matches displayed notes by drum id and by time within 0.001 s, removes each match and
        /// then the linker with the same time, if any; a snapshot is looped because both removals
        /// change _displayedElements.
        /// </summary>
        public void RemoveNote(DrumViewModel drumViewModel, NoteDisapearanceType noteDisapearanceType,
            int scoreIncrementValue)
        {
            foreach (InternalMovingObject displayedElement in _displayedElements.ToList())
            {
                DrumViewModel currentObjectDrumViewModel = displayedElement.DrumViewModel;
                if (currentObjectDrumViewModel == null || currentObjectDrumViewModel.Id != drumViewModel.Id ||
                    !Floats.AreEquals(currentObjectDrumViewModel.Time, drumViewModel.Time, 0.001f))
                {
                    continue;
                }

                RemoveNote(displayedElement, noteDisapearanceType, scoreIncrementValue);

                InternalMovingObject linkerForMovingObject = GetLinkerForMovingObject(displayedElement);
                if (linkerForMovingObject != null)
                {
                    RemoveLinker(linkerForMovingObject);
                }
            }
        }

        /// <summary>
        /// Places a pooled note at its column centre and at local y = time * displayHeight /
        /// anticipationTime; with margin 50, display width 600 and 7 columns, column 2 gets x = 50
        /// + 171.4 + 42.9 ≈ 264.3.
        /// </summary>
        public void CreateNote(DrumViewModel drumViewModel, PerformanceCombo performanceCombo)
        {
            GameObject noteObject = _notesPool.NextObject();
            int noteIndex = GetColumnIndexForDrumsId(drumViewModel.Id);

            float noteContainerSideMargin = ComputeNoteContainerSideMargin();
            float xPos = noteContainerSideMargin + _displayWidth / _nbColumn * noteIndex + _columnSize / 2;
            float speed = -_displayHeight / _anticipationTime;
            noteObject.transform.localPosition = new Vector3(xPos, -speed * drumViewModel.Time, 0);

            // Init note view and add it to the display list
            NoteView noteView = noteObject.GetComponent<NoteView>();
            // The pooled object may still be held still from an earlier removal; dropping it here
            // stops MoveNotes from shifting the reused note.
            _noteViewPositionToMaintain.Remove(noteView);

            noteView.DrumViewModel = drumViewModel;

            DrumColor drumColorForDrumId = _drumColorManager.GetColorForDrumId(drumViewModel.Id);
            noteView.SetNoteColor(drumColorForDrumId);
            noteObject.SetActive(true);
            noteView.SetWidthContainer(ComputeOneNoteWidthContainer());
            // The sorting order is the pool's next index, so notes taken later in a pool pass draw
            // in order.
            noteView.SetSortingOrder(_notesPool.GetIndexOfNextObjectNonCircular());


            // Uses the combo stored by the last DisplayComboLevel call.
            noteView.SetComboState(_performanceCombo);

            _displayedElements.Add(new InternalMovingObject(noteObject, drumViewModel));

            // If more than one note => create link
            if (_displayedElements.Count <= 1 || !Floats.AreEquals(
                    _displayedElements[_displayedElements.Count - 2].DrumViewModel
                        .Time,
                    drumViewModel.Time, 0.001f))
            {
                return;
            }

            CreateLinker(drumViewModel, noteObject, xPos, noteView.GetNoteWidth());
        }

        /// <summary>
        /// The column index comes from the drum's position in _drums, so _columns must have been
        /// built by Start in the same order.
        /// </summary>
        public void DisplayGoodColumn(DrumId drumId)
        {
            int i = GetColumnIndexForDrumsId(drumId);
            InGameColumnView inGameColumnView = _columns[i];
            inGameColumnView.DisplayGood();
        }

        public void DisplayWrongColumn(DrumId drumId)
        {
            int i = GetColumnIndexForDrumsId(drumId);
            InGameColumnView inGameColumnView = _columns[i];
            inGameColumnView.DisplayWrong();
        }

        /// <summary>
        /// Image.fillAmount is clamped to 0..1, so the value is used as a fraction.
        /// </summary>
        public void DisplayProgress(double progressPercent)
        {
            _progressImage.fillAmount = (float)progressPercent;
        }

        /// <summary>
        /// Stores the combo for notes created later, updates the combo display and every column,
        /// then updates the notes already on screen; elements with no NoteView component are
        /// skipped.
        /// </summary>
        public void DisplayComboLevel(PerformanceCombo performanceCombo)
        {
            _performanceCombo = performanceCombo;
            _inGameComboController.DisplayComboMilestone(performanceCombo);

            foreach (InGameColumnView inGameColumnView in _columns)
            {
                inGameColumnView.DisplayComboMilestone(performanceCombo);
            }

            // Display The missing note
            foreach (InternalMovingObject internalMovingObject in _displayedElements)
            {
                NoteView noteView = internalMovingObject.MovingObject.GetComponent<NoteView>();
                if (noteView == null)
                {
                    continue;
                }

                noteView.SetComboState(_performanceCombo);
            }
        }

        /// <summary>
        /// The message object is activated before playing, since the animator is on the screen and
        /// the message starts inactive.
        /// </summary>
        public void ShowStartMessage(string text, string subtext)
        {
            _startMessage.SetTextMessages(text, subtext);
            _startMessage.gameObject.SetActive(true);

            _startMessageAnimator.Play(ShowStartMessageAnimation);
        }

        public void DisplayScore(string score)
        {
            Precondition.CheckNotNull(score);
            _score.text = score;
        }

        /// <summary>
        /// Places a linker halfway between the previous element and the new note at the note's
        /// height, moved to the first sibling so it draws behind the notes; with left x 100, right
        /// x 300, note width 60 and margin 10 the x scale is 200 - (60 - 10) = 150.
        /// </summary>
        private void CreateLinker(DrumViewModel drumViewModel, GameObject indicator,
            float indicatorXPosition, float indicatorXSize)
        {
            GameObject linker = _linkerPool.NextObject();
            linker.SetActive(true);
            linker.transform.SetAsFirstSibling();

            var leftPosition = _displayedElements[_displayedElements.Count - 2].MovingObject.transform.localPosition.x;
            var rightPosition = indicator.transform.localPosition.x;

            var middlePoint = (leftPosition + indicatorXPosition) / 2;
            float linkerWidth = Vector2.Distance(new Vector2(leftPosition, 0), new Vector2(rightPosition, 0));

            linker.transform.localPosition = new Vector3(middlePoint, indicator.transform.localPosition.y, 0);

            Vector3 localScale = linker.transform.localScale;
            localScale.x = linkerWidth - (indicatorXSize - _linkerMarginsHorizontal);
            linker.transform.localScale = localScale;

            // The linker is stored with DrumId.None and the note's time, which is how IsLinker and
            // GetLinkerForMovingObject recognise it.
            _displayedElements.Add(new InternalMovingObject(linker, new DrumViewModel(drumViewModel.Time,
                DrumId.None)));
        }

        /// <summary>
        /// Pools are reset and both tracking collections emptied, so no earlier note is scrolled,
        /// held still or matched afterwards.
        /// </summary>
        public void ResetItems()
        {
            _notesPool.Reset();
            _linkerPool.Reset();

            _displayedElements = new List<InternalMovingObject>();
            _noteViewPositionToMaintain.Clear();
        }

        public void ShowScore(bool isVisible)
        {
            _score.gameObject.SetActive(isVisible);
        }

        /// <summary>
        /// With visible false, clears highlight and lay-low on every drum; with true, highlights
        /// one or two drums and lays low all others, and drumId1 must not be DrumId.None.
        /// </summary>
        public void TutoHighlightDrum(bool visible, DrumId drumId1 = DrumId.None, DrumId drumId2 = DrumId.None)
        {
            if (!visible)
            {
                foreach (DrumView drumView in _drums)
                {
                    drumView.TriggerTutoHighlightState(false);
                    drumView.TriggerTutoLaylowState(false);
                }

                return;
            }

            if (drumId1 == DrumId.None)
            {
                throw new ArgumentException("Should not call TutoHighlightDrum(true) without proper drumId");
            }

            // GetDrumForDrumId throws ArgumentException when no drum view has the id.
            DrumView drumView1 = GetDrumForDrumId(drumId1).GetComponent<DrumView>();
            DrumView drumView2 = drumId2 != DrumId.None ? GetDrumForDrumId(drumId2).GetComponent<DrumView>() : null;

            drumView1.TriggerTutoHighlightState(true);
            if (drumView2 != null)
            {
                drumView2.TriggerTutoHighlightState(true);
            }

            foreach (DrumView drumView in _drums.Where(drumView =>
                drumView.GetDrumId() != drumId1 && drumView.GetDrumId() != drumId2))
            {
                drumView.TriggerTutoLaylowState(true);
            }
        }

        /// <summary>
        /// Replaces _drums with the ordered views of the container whose sample pack matches; the
        /// columns built in Start are not rebuilt.
        /// </summary>
        public void SyncDrumContainerWithLoadedSamplePack(SamplePackId samplePackId)
        {
            foreach (DrumContainerMonoBehaviour drumContainer in _drumContainers)
            {
                if (drumContainer.GetSamplePackId() != samplePackId)
                {
                    continue;
                }

                _drums.Clear();
                _drums.AddRange(OrderDrumViewList(drumContainer.GetDrumViews()));
            }
        }


        public void OnResume()
        {
            _presenter.OnResume();
        }

        /// <summary>
        /// Flips the stored god mode flag and shows a popup telling which state is now active.
        /// </summary>
        public void ToggleGodMode()
        {
            _applicationConfigManager.SetGodModActivated(!_applicationConfigManager.IsGodModActivated());
            string subtext = _applicationConfigManager.IsGodModActivated()
                ? "You just activated the GodMod"
                : "You just desactivated the godmod";
            MNPopup popup = new MNPopup("GodMod activation", subtext);
            popup.AddAction("OK", () => { });
            popup.Show();
        }

        /// <summary>
        /// The presenter always handles the hit; the drum's own touch state is only set outside god
        /// mode, where the auto-pressed state is used instead.
        /// </summary>
        public void OnDrumClicked(DrumId drumId)
        {
            bool isTouchBon = _presenter.OnDrumClicked(drumId);

            if (_applicationConfigManager.IsGodModActivated())
            {
                return;
            }

            foreach (DrumView drumView in _drums)
            {
                if (drumView.GetDrumId() == drumId)
                {
                    drumView.SetDrumTouchState(isTouchBon);
                }
            }
        }

        private void WarmUpGame(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty, GameMode gameMode)
        {
            _presenter.WarmUpGame(sheet, sheetDifficulty, gameMode);
        }

        /// <summary>
        /// Linear search of the ordered drums; throws ArgumentOutOfRangeException when no drum has
        /// the id.
        /// </summary>
        private int GetColumnIndexForDrumsId(DrumId drumId)
        {
            for (var i = 0; i < _drums.Count; i++)
            {
                if (drumId == _drums[i].GetDrumId())
                {
                    return i;
                }
            }

            throw new ArgumentOutOfRangeException(nameof(drumId), drumId, null);
        }

        ///////////////// MOving objects
        private void RemoveNote(InternalMovingObject movingObject, NoteDisapearanceType disapearanceType,
            int scoreIncrementValue)
        {
            _displayedElements.Remove(movingObject);

            NoteView noteView = movingObject.MovingObject.GetComponent<NoteView>();
            if (noteView != null)
            {
                noteView.TriggerEndAnimation(disapearanceType);
                // Dictionary.Add throws if the same note view is already being held.
                _noteViewPositionToMaintain.Add(noteView, Time.time);

                if (disapearanceType == NoteDisapearanceType.Good)
                {
                    noteView.DisplayScoreIncrement(scoreIncrementValue);
                }
            }
        }

        /// <summary>
        /// Linkers have no end animation and are deactivated at once.
        /// </summary>
        private void RemoveLinker(InternalMovingObject movingObject)
        {
            _displayedElements.Remove(movingObject);
            movingObject.MovingObject.SetActive(false);
        }


        ///////////////// GodMod
        private void TriggerGodModDrumClick(double currentTime)
        {
            foreach (InternalMovingObject internalMovingObject in _displayedElements.ToList())
            {
                if (internalMovingObject.IsLinker() ||
                    currentTime <= internalMovingObject.DrumViewModel.Time - EpsilonoCompareNoteTime)
                {
                    continue;
                }

                DrumId drumId = internalMovingObject.DrumViewModel.Id;
                TriggerDrumAutoPressedState(drumId);
                OnDrumClicked(drumId);
            }
        }

        private void TriggerDrumAutoPressedState(DrumId drumId)
        {
            foreach (DrumView drumView in _drums)
            {
                if (drumView.GetDrumId() == drumId)
                {
                    drumView.TriggerAutoPressed();
                    break;
                }
            }
        }

        // Training
        private void CheckIfGameShouldStopInTrainingOrTutoMode(double currentTime)
        {
            List<InternalMovingObject> list = _displayedElements.ToList();
            for (var i = 0; i < list.Count; i++)
            {
                InternalMovingObject item = list[i];
                if (item.IsLinker())
                {
                    continue;
                }

                DrumViewModel drumViewModel = item.DrumViewModel;
                if (currentTime <= drumViewModel.Time - EpsilonoCompareNoteTime)
                {
                    continue;
                }

                if (i < list.Count - 1 && list[i + 1].DrumViewModel.Id != drumViewModel.Id &&
                    Floats.AreEquals(list[i + 1].DrumViewModel.Time, drumViewModel.Time, EpsilonoCompareNoteTime))
                {
                    _presenter.OnGameModeTriggerNoteOnTime(drumViewModel.Id, list[i + 1].DrumViewModel.Id);
                }
                else
                {
                    _presenter.OnGameModeTriggerNoteOnTime(drumViewModel.Id, DrumId.None);
                }

                break;
            }
        }

        /// <summary>
        /// Creates _nbColumn columns centred on the container; with width 600 and 7 columns, column
        /// 0 sits at 0 - 300 + 42.9 ≈ -257.1, and each column gets the colours at its own index.
        /// </summary>
        private void DrawColumnBg()
        {
            _columns.Clear();

            for (var i = 0; i < _nbColumn; i++)
            {
                GameObject columnObj =
                    Instantiate(_inGameColumnViewPrefab.gameObject, _columnContainer);
                float xPos = _displayWidth / _nbColumn * i - _displayWidth / 2 + _columnSize / 2;
                columnObj.transform.localPosition = new Vector3(xPos, 0, 0);
                columnObj.transform.localScale = new Vector2(1f, 1f);

                InGameColumnView inGameColumnView = columnObj.GetComponent<InGameColumnView>();

                Color noteColor = _colorNoteList[i];
                float raysAlpha = _colorColumnRaysAlphaList[i];
                inGameColumnView.ApplyColorNote(noteColor);
                // The rays colour keeps the note colour's RGB but takes its alpha from the
                // per-column list.
                inGameColumnView.ApplyColorRays(new Color(noteColor.r, noteColor.g, noteColor.b, raysAlpha));
                inGameColumnView.ApplyColorComboX5Fire(_colorColumnComboX5FireList[i]);
                inGameColumnView.ApplyWidth(ComputeOneNoteWidthContainer());

                columnObj.SetActive(true);

                _columns.Add(inGameColumnView);
            }
        }

        /// <summary>
        /// Returns the first element with DrumId.None and a time within 0.001 s of the given
        /// element, or null if there is none.
        /// </summary>
        private InternalMovingObject GetLinkerForMovingObject(
            InternalMovingObject movingObject)
        {
            foreach (InternalMovingObject item in _displayedElements)
            {
                if (!Floats.AreEquals(item.DrumViewModel.Time, movingObject.DrumViewModel.Time, 0.001f) ||
                    item.DrumViewModel.Id != DrumId.None)
                {
                    continue;
                }

                return item;
            }

            return null;
        }

        private void OnEnterAnimationIsOver()
        {
            _presenter.OnViewReadyToPlay();
        }


        private GameObject GetDrumForDrumId(DrumId drumId)
        {
            foreach (DrumView drumView in _drums)
            {
                if (drumView.GetDrumId() == drumId)
                {
                    return drumView.gameObject;
                }
            }

            throw new ArgumentException("There is no view for drum id " + drumId);
        }

        /// <summary>
        /// Treats the canvas scale factor times the reference width as a screen x in pixels and
        /// returns the world-space distance from the left screen edge to that point.
        /// </summary>
        private float GetWidthWorld()
        {
            var canvasScaler = Canvas.gameObject.GetComponent<CanvasScaler>();
            float screenWidthCanvasUnit = Canvas.scaleFactor * canvasScaler.referenceResolution.x;
            Vector3 screenBottomLeftWorld = Camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
            Vector3 screenBottomRightWorld = Camera.ScreenToWorldPoint(new Vector3(screenWidthCanvasUnit, 0, 0));
            return screenBottomRightWorld.x - screenBottomLeftWorld.x;
        }


        private float ComputeNoteContainerSideMargin()
        {
            return IsIphoneWithNotch() ? _noteContainerSideMarginIphoneX : _noteContainerSideMargin;
        }

        /// <summary>
        /// Builds a 7-entry list in a fixed drum order; an id missing from the input adds null at
        /// its place so later indices do not shift.
        /// </summary>
        private List<DrumView> OrderDrumViewList(List<DrumView> drumViews)
        {
            var orderList = new List<DrumView>();

            orderList.Add(GetDrumViewForIdFromList(drumViews, DrumId.HitHatClosed));
            orderList.Add(GetDrumViewForIdFromList(drumViews, DrumId.Snare));

            orderList.Add(GetDrumViewForIdFromList(drumViews, DrumId.HiTom));
            orderList.Add(GetDrumViewForIdFromList(drumViews, DrumId.Kick));

            orderList.Add(GetDrumViewForIdFromList(drumViews, DrumId.MidTom));
            orderList.Add(GetDrumViewForIdFromList(drumViews, DrumId.LowTom));

            orderList.Add(GetDrumViewForIdFromList(drumViews, DrumId.Crash1));

            return orderList;
        }

        /// <summary>
        /// On notched devices this is _displayWidth / _nbColumn; otherwise both margins are
        /// subtracted again from the already reduced width, so width 600 and margin 50 give (600 -
        /// 100) / 7 ≈ 71.4.
        /// </summary>
        private float ComputeOneNoteWidthContainer()
        {
            float noteContainerSideMargin = ComputeNoteContainerSideMargin();
            float oneNoteContainerWidth =
                (_displayWidth - (IsIphoneWithNotch() ? 0 : 2 * noteContainerSideMargin)) / _nbColumn;
            return oneNoteContainerWidth;
        }

        private static DrumView GetDrumViewForIdFromList(List<DrumView> drumViews, DrumId drumId)
        {
            foreach (DrumView item in drumViews)
            {
                if (item.GetDrumId() == drumId)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// The forced flag in the application config wins; otherwise the device manager decides,
        /// and both are read again on each call.
        /// </summary>
        private static bool IsIphoneWithNotch()
        {
            ApplicationConfigManager applicationConfigManager = ApplicationGraph.GetApplicationConfigManager();
            if (applicationConfigManager.IsIphoneWithNotchForced())
            {
                return true;
            }

            DeviceManager deviceManager = ApplicationGraph.GetDeviceManager();
            return deviceManager.IsIphoneWithNotch();
        }

        /// <summary>
        /// Pairs a displayed object with the drum model it was created for; a DrumId.None model
        /// marks the object as a linker.
        /// </summary>
        private class InternalMovingObject
        {
            public readonly GameObject MovingObject;
            public readonly DrumViewModel DrumViewModel;

            public InternalMovingObject(GameObject movingObject, DrumViewModel drumViewModel)
            {
                MovingObject = movingObject;
                DrumViewModel = drumViewModel;
            }

            public bool IsLinker()
            {
                return DrumViewModel.Id == DrumId.None;
            }
        }
    }
}
