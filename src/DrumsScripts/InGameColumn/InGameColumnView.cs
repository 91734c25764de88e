/*
 * Unity component for one play column that owns the column's sprites, animators and particle
 * systems and applies colors, width and feedback effects to them. It implements InGameColumnScreen
 * and, in Awake, builds an InGameColumnPresenter from managers fetched through DrumsSceneGraph and
 * ApplicationGraph. Good-hit and combo-milestone requests go to that presenter, which calls back
 * the combo Enable, Disable, Play and Stop methods here. Awake also hides the combo tier objects
 * and creates the glow-error instance as a child, and Start and OnDestroy forward to the presenter
 * so it can subscribe to and release the sheet-ended event.
 */
using JetBrains.Annotations;

namespace DrumsScripts.InGameColumn
{
    using UnityEngine;
    using UnityEngine.Assertions;
    using Performance;
    using ApplicationPackage;
    using Common;
    using DrumsScene;
    using InGame;

    public class InGameColumnView : MonoBehaviour, InGameColumnScreen
    {
        /// <summary>
        /// Animator state hashes are computed once so Play calls do not hash a string each time.
        /// </summary>
        private static readonly int PerfectZoneGlowAnimation = Animator.StringToHash("Wrong");
        private static readonly int PerfectZoneGoodAnimation = Animator.StringToHash("PerfectZoneGoodAnimation");

        [SerializeField] private SpriteRenderer _raysSpriteRenderer;
        [SerializeField] private SpriteRenderer _perfectLineSpriteRenderer;
        [SerializeField] private SpriteRenderer _perfectLineToleranceSpriteRenderer;
        [SerializeField] private SpriteRenderer _goodFeedbackSpriteRenderer;
        [SerializeField] private Animator _perfectLineWrongAnimator;
        [SerializeField] private Animator _goodAnimator;
        /// <summary>
        /// Prefab cloned once in Awake under this transform; the clone is kept in
        /// _perfectZoneGlowError.
        /// </summary>
        [SerializeField] private PerfectZoneGlowError _perfectZoneGlowErrorPrefab;
        [SerializeField] private ParticleSystem _comboCombo2;
        [SerializeField] private ParticleSystem _comboCombo3;
        [SerializeField] private ParticleSystem _comboCombo4;
        [SerializeField] private ParticleSystem _comboCombo5;
        /// <summary>
        /// Paired with _comboCombo5: the tier 5 enable, disable, play and stop methods act on both
        /// systems.
        /// </summary>
        [SerializeField] private ParticleSystem _comboCombo5Fire;
        [SerializeField] private ParticleSystem _goodParticleSystem;
        
        /// <summary>
        /// Set in Awake from the prefab and marked nullable, so DisplayWrong checks it before use.
        /// </summary>
        [CanBeNull] private PerfectZoneGlowError _perfectZoneGlowError;

        private InGameColumnPresenter _presenter;

        private void Awake()
        {
            Precondition.CheckNotNull(_raysSpriteRenderer);
            Precondition.CheckNotNull(_perfectLineSpriteRenderer);
            Precondition.CheckNotNull(_perfectLineToleranceSpriteRenderer);
            Precondition.CheckNotNull(_goodFeedbackSpriteRenderer);
            Precondition.CheckNotNull(_perfectLineWrongAnimator);
            Precondition.CheckNotNull(_goodAnimator);
            Precondition.CheckNotNull(_perfectZoneGlowErrorPrefab);
            Precondition.CheckNotNull(_comboCombo2);
            Precondition.CheckNotNull(_comboCombo3);
            Precondition.CheckNotNull(_comboCombo4);
            Precondition.CheckNotNull(_comboCombo5);
            Precondition.CheckNotNull(_comboCombo5Fire);
            Precondition.CheckNotNull(_goodParticleSystem);
            
            // Combo tier objects 2 to 5 start inactive so none shows until the presenter enables
            // one; the tier 5 fire object keeps the state it was placed with.
            _comboCombo2.gameObject.SetActive(false);
            _comboCombo3.gameObject.SetActive(false);
            _comboCombo4.gameObject.SetActive(false);
            _comboCombo5.gameObject.SetActive(false);
            _perfectZoneGlowError = Instantiate(_perfectZoneGlowErrorPrefab, transform);
            
            // The presenter is built in Awake, which Unity runs before Start, so it exists when
            // Start subscribes it and when other objects call DisplayGood or
            // DisplayComboMilestone.
            _presenter = CreatePresenter();
        }

        private void Start()
        {
            _presenter.Start();
        }

        private void OnDestroy()
        {
            _presenter.OnDestroy();
        }

        public void ApplyColorRays(Color color)
        {
            _raysSpriteRenderer.color = color;
        }

        /// <summary>
        /// The perfect lines take the full note color including alpha, while the combo particles
        /// and good feedback take only its RGB and keep their own alpha; e.g. a note color (1, 0,
        /// 0, 0.5) gives the perfect lines alpha 0.5 while the particles keep their configured
        /// start alpha.
        /// </summary>
        public void ApplyColorNote(Color colorNote)
        {
            ApplyColorPerfectLine(colorNote);
            ApplyColorComboParticle(colorNote.r, colorNote.g, colorNote.b);
            ApplyColorGoodFeedback(colorNote.r, colorNote.g, colorNote.b);
        }

        public void ApplyColorComboX5Fire(Color color)
        {
            // The main module is a struct, but its setters write straight into the particle
            // system, so it needs no reassignment.
            var main = _comboCombo5Fire.main;
            main.startColor = new Color(color.r, color.g, color.b, main.startColor.color.a);
        }

        /// <summary>
        /// Only the x scale changes; y and z keep their values.
        /// </summary>
        public void ApplyWidth(float oneNoteContainerWidth)
        {
            var scaleX = ComputeNewScaleX(oneNoteContainerWidth);
            Vector3 localScale = gameObject.transform.localScale;
            localScale.x = scaleX;
            gameObject.transform.localScale = localScale;
        }

        public void DisplayWrong()
        {
            if (_perfectZoneGlowError != null)
            {
                _perfectZoneGlowError.Glow();
            }            
            // The line animation plays even when the glow-error instance is missing.
            _perfectLineWrongAnimator.Play(PerfectZoneGlowAnimation);
        }

        /// <summary>
        /// Routed through the presenter so the quality setting decides whether the particle is
        /// shown.
        /// </summary>
        public void DisplayGood()
        {
            _presenter.OnDisplayGood();
        }

        public void DisplayComboMilestone(PerformanceCombo performanceCombo)
        {
            _presenter.OnDisplayComboMilestone(performanceCombo);
        }

        public void EnableCombo2()
        {
            _comboCombo2.gameObject.SetActive(true);
        }

        public void EnableCombo3()
        {
            _comboCombo3.gameObject.SetActive(true);
        }

        public void EnableCombo4()
        {
            _comboCombo4.gameObject.SetActive(true);
        }

        /// <summary>
        /// Tier 5 toggles the fire effect together with the main combo system.
        /// </summary>
        public void EnableCombo5()
        {
            _comboCombo5.gameObject.SetActive(true);
            _comboCombo5Fire.gameObject.SetActive(true);
        }

        public void DisableCombo2()
        {
            _comboCombo2.gameObject.SetActive(false);
        }

        public void DisableCombo3()
        {
            _comboCombo3.gameObject.SetActive(false);
        }

        public void DisableCombo4()
        {
            _comboCombo4.gameObject.SetActive(false);
        }

        public void DisableCombo5()
        {
            _comboCombo5.gameObject.SetActive(false);
            _comboCombo5Fire.gameObject.SetActive(false);
        }

        public void PlayCombo2()
        {
            _comboCombo2.Play();
        }

        public void PlayCombo3()
        {
            _comboCombo3.Play();
        }

        public void PlayCombo4()
        {
            _comboCombo4.Play();
        }

        public void PlayCombo5()
        {
            _comboCombo5.Play();
            _comboCombo5Fire.Play();
        }

        public void StopCombo2()
        {
            _comboCombo2.Stop();
        }

        public void StopCombo3()
        {
            _comboCombo3.Stop();
        }

        public void StopCombo4()
        {
            _comboCombo4.Stop();
        }

        public void StopCombo5()
        {
            _comboCombo5.Stop();
            _comboCombo5Fire.Stop();
        }

        public void DisplayGoodAnimation()
        {
            _goodAnimator.Play(PerfectZoneGoodAnimation);
        }

        public void DisplayGoodParticle()
        {
            _goodParticleSystem.Play();
        }

        private void ApplyColorPerfectLine(Color color)
        {
            _perfectLineSpriteRenderer.color = color;
            _perfectLineToleranceSpriteRenderer.color = color;
        }

        /// <summary>
        /// Every combo system, including the tier 5 fire, gets the same RGB, and each keeps the
        /// alpha of its current start color.
        /// </summary>
        private void ApplyColorComboParticle(float r, float g, float b)
        {
            var mainComboCombo2 = _comboCombo2.main;
            mainComboCombo2.startColor = new Color(r, g, b, mainComboCombo2.startColor.color.a);

            var mainCmobo3 = _comboCombo3.main;
            mainCmobo3.startColor = new Color(r, g, b, mainCmobo3.startColor.color.a);

            var mainCmobo4 = _comboCombo4.main;
            mainCmobo4.startColor = new Color(r, g, b, mainCmobo4.startColor.color.a);

            var mainCmobo5 = _comboCombo5.main;
            mainCmobo5.startColor = new Color(r, g, b, mainCmobo5.startColor.color.a);

            var mainCmobo5Fire = _comboCombo5Fire.main;
            mainCmobo5Fire.startColor = new Color(r, g, b, mainCmobo5Fire.startColor.color.a);
        }

        /// <summary>
        /// Both the feedback sprite and the good particles keep their existing alpha.
        /// </summary>
        private void ApplyColorGoodFeedback(float r, float g, float b)
        {
            _goodFeedbackSpriteRenderer.color = new Color(r, g, b, _goodFeedbackSpriteRenderer.color.a);

            var main = _goodParticleSystem.main;
            main.startColor = new Color(r, g, b, main.startColor.color.a);
        }

        /// <summary>
        /// The managers are read from the scene and application graphs when Awake runs.
        /// </summary>
        private InGameColumnPresenter CreatePresenter()
        {
            var performanceManager = DrumsSceneGraph.GetPerformanceManager();
            var qualityManager = ApplicationGraph.GetQualityManager();
            return new InGameColumnPresenter(this, performanceManager, qualityManager);
        }

        /// <summary>
        /// Maps the width to three fixed scale bands: above 2.5 gives 1.18, below 2 gives 0.7, and
        /// anything from 2 to 2.5 inclusive gives 1; e.g. 3.0 gives 1.18, 2.5 gives 1 and 1.9 gives
        /// 0.7.
        /// </summary>
        private static float ComputeNewScaleX(float oneNoteContainerWidth)
        {
            if (oneNoteContainerWidth > 2.5f)
            {
                return 1.18f;
            }

            if (oneNoteContainerWidth < 2f)
            {
                return 0.7f;
            }

            return 1f;
        }
    }
}
