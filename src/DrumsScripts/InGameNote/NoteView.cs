/*
 * Unity component for one falling drum note that sets its colors, width, sorting order, combo
 * trail and particles, and plays its end and score animations. A note is recycled rather than
 * destroyed: Start and the end-of-animation callbacks call ResetNote, which stops particles,
 * restores alphas, sorting order and scale, then deactivates the object. Animation events reach
 * those callbacks through NoteAnimationEventReceiver, so the end of the burst-perfect or
 * fade-missed clip is what returns the note to its hidden state. Awake captures the renderer's
 * sorting order, and later offsets and resets are measured from it.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.InGame;
using UnityEngine;
using DrumsScripts.Performance;
using DrumsScripts.Quality;
using DrumsScripts.Utils;

namespace DrumsScripts.InGameNote
{
    public class NoteView : MonoBehaviour
    {
        public Transform NoteTransform;
        public SpriteRenderer NoteRenderer;
        public SpriteRenderer NoteCenterLight;
        public SpriteRenderer NoteCenterBlack;
        public SpriteRenderer NoteTrailRenderer;
        public Animator InternalAnimator;
        public ParticleSystem ComboX2Particles;
        public ParticleSystem ComboX3Particles;
        public ParticleSystem ComboX4Particles;
        public ParticleSystem ComboX5Particles;
        public ParticleSystem ComboX5SubParticlesHalo;
        public SpriteRenderer ScoreIncrementText;
        public Sprite SpriteScore10;
        public Sprite SpriteScore20;
        public Sprite SpriteScore30;
        public Sprite SpriteScore40;
        public Sprite SpriteScore50;
        public DrumViewModel DrumViewModel;
        public Animator ScoreAnimator;
        [SerializeField] private GameObject _noteContainerGameObject;
        [SerializeField] private List<Sprite> _trailImages;

        /// <summary>
        /// Sorting order the renderer had at Awake; SetSortingOrder adds to it and ResetNote
        /// restores it.
        /// </summary>
        private int _defaultSortingOrder;

        private static readonly int AnimationBurstGoodHash = Animator.StringToHash("BurstGood");
        private static readonly int AnimationBurstPerfectHash = Animator.StringToHash("BurstPerfect");
        private static readonly int AnimationFadeMissedHash = Animator.StringToHash("FadeMissed");
        private static readonly int AnimationScorePopHash = Animator.StringToHash("Pop");
        private const float ScaleY = 1f;
        private float _noteWidth;
        /// <summary>
        /// Starts equal to ScaleY, that is 1, so ApplyScaleX writes a (1, 1, 1) scale to
        /// NoteTransform.
        /// </summary>
        private float _scaleX = ScaleY;
        /// <summary>
        /// Amount added to each RGB channel of the note when it ends as Good.
        /// </summary>
        private const float BrigthnessGainOnValidation = 0.3f;

        private void Awake()
        {
            _defaultSortingOrder = NoteRenderer.sortingOrder;
        }

        private void Start()
        {
            ResetNote();
        }

        public void SetNoteColor(DrumColor drumColor)
        {
            // The note body and trail share the main color; X2 to X4 particles get their own tier
            // colors from DrumColor, while X5 and its halo reuse the main color.
            NoteRenderer.color = drumColor.GetMainColor();
            NoteTrailRenderer.color = drumColor.GetMainColor();

            var mainModule = ComboX2Particles.main;
            mainModule.startColor = drumColor.GetParticleX2Color();

            mainModule = ComboX3Particles.main;
            mainModule.startColor = drumColor.GetParticleX3Color();

            mainModule = ComboX4Particles.main;
            mainModule.startColor = drumColor.GetParticleX4Color();

            mainModule = ComboX5Particles.main;
            mainModule.startColor = drumColor.GetMainColor();

            mainModule = ComboX5SubParticlesHalo.main;
            mainModule.startColor = drumColor.GetMainColor();
        }

        public void SetSortingOrder(int sortingOrder)
        {
            // The offset is applied to the Awake value, so repeated calls do not add up; e.g. a
            // default of 5 with argument 3 gives 8 every time.
            NoteRenderer.sortingOrder = _defaultSortingOrder + sortingOrder;
        }

        /// <summary>
        /// The target is compared with the renderer's world-space width within 0.001 to skip
        /// needless rescaling. Otherwise x and y are scaled by the same ratio and z is kept: width
        /// 2 at scale 0.5 with target 3 gives 0.5 × 3 / 2 = 0.75.
        /// </summary>
        public void SetWidthContainer(float width)
        {
            var currentWidth = NoteRenderer.bounds.size.x;
            if (Floats.AreEquals(currentWidth, width, 0.001f))
            {
                return;
            }

            _noteWidth = width;
            var newScaleX = transform.localScale.x * width / currentWidth;
            transform.localScale = new Vector3(newScaleX, newScaleX, transform.localScale.z);
        }

        public float GetNoteWidth()
        {
            // Renderer bounds are in world units, so the result includes the current transform
            // scale.
            return NoteRenderer.bounds.size.x;
        }

        public void SetComboState(PerformanceCombo combo)
        {
            // Particles of any earlier tier are stopped first so only the new tier's system plays.
            HideParticlesSystem();

            switch (combo)
            {
                case PerformanceCombo.ComboX1:
                    // _trailImages is indexed by tier, so it needs at least five entries, ComboX1
                    // at index 0 through ComboX5 at index 4; ComboX1 plays no particles.
                    NoteTrailRenderer.sprite = _trailImages[0];
                    break;

                case PerformanceCombo.ComboX2:
                    NoteTrailRenderer.sprite = _trailImages[1];
                    ComboX2Particles.Play();
                    break;

                case PerformanceCombo.ComboX3:
                    NoteTrailRenderer.sprite = _trailImages[2];
                    ComboX3Particles.Play();
                    break;

                case PerformanceCombo.ComboX4:
                    NoteTrailRenderer.sprite = _trailImages[3];
                    ComboX4Particles.Play();
                    break;

                case PerformanceCombo.ComboX5:
                    NoteTrailRenderer.sprite = _trailImages[4];
                    ComboX5Particles.Play();
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(combo), combo, null);
            }
        }

        public void TriggerEndAnimation(NoteDisapearanceType noteDisapearanceType)
        {
            HideParticlesSystem();

            // Bad plays the missed fade; Good plays the perfect burst and brightens the note. Any
            // other value throws after the particles have already been stopped.
            switch (noteDisapearanceType)
            {
                case NoteDisapearanceType.Bad:
                    InternalAnimator.Play(AnimationFadeMissedHash);
                    break;

                case NoteDisapearanceType.Good:
                    InternalAnimator.Play(AnimationBurstPerfectHash);
                    // Each channel gains 0.3 and alpha is kept: (0.5, 0.2, 0.9) becomes (0.8, 0.5,
                    // 1.2). ResetNote restores only alpha, so this brighter RGB stays until
                    // SetNoteColor runs again.
                    NoteRenderer.color = SetBrigthness(NoteRenderer.color, BrigthnessGainOnValidation);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(noteDisapearanceType), noteDisapearanceType, null);
            }
        }

        public void DisplayScoreIncrement(int scoreIncrementValue)
        {
            // Only the exact values 10, 20, 30, 40 and 50 have sprites; anything else throws
            // before the pop animation plays.
            switch (scoreIncrementValue)
            {
                case 10:
                    ScoreIncrementText.sprite = SpriteScore10;
                    break;
                case 20:
                    ScoreIncrementText.sprite = SpriteScore20;
                    break;
                case 30:
                    ScoreIncrementText.sprite = SpriteScore30;
                    break;
                case 40:
                    ScoreIncrementText.sprite = SpriteScore40;
                    break;
                case 50:
                    ScoreIncrementText.sprite = SpriteScore50;
                    break;
                default:
                    throw new ApplicationException("Score increment value not supported. Found: " + scoreIncrementValue);
            }

            ScoreAnimator.Play(AnimationScorePopHash);
        }

        public void OnBurstGoodAnimationIsOver()
        {
        }

        /// <summary>
        /// The ends of the perfect burst and of the missed fade both recycle the note, while the
        /// good burst and the particle triggers do nothing.
        /// </summary>
        public void OnBurstPerfectAnimationIsOver()
        {
            ResetNote();
        }

        public void OnFadeMissedAnimationIsOver()
        {
            ResetNote();
        }

        public void OnBurstGoodTriggerParticles()
        {
        }

        public void OnBurstPerfectTriggerParticles()
        {
        }

        /// <summary>
        /// The score text is hidden with alpha 0 while the other sprites become fully opaque;
        /// deactivation comes last so every value is restored before the note is hidden.
        /// </summary>
        public void ResetNote()
        {
            HideParticlesSystem();
            SetAlpha(1f);

            SetAlpha(NoteTrailRenderer, 1f);
            SetAlpha(NoteCenterLight, 1f);
            SetAlpha(NoteCenterBlack, 1f);
            SetAlpha(ScoreIncrementText, 0f);

            NoteRenderer.sortingOrder = _defaultSortingOrder;
            ApplyScaleX();
            gameObject.SetActive(false);
        }

        private void ApplyScaleX()
        {
            var scale = Vector3.one;
            scale.x = _scaleX;
            scale.y = ScaleY;
            NoteTransform.gameObject.transform.localScale = scale;
        }

        /// <summary>
        /// Replaces only the alpha of the note body and keeps its RGB.
        /// </summary>
        private void SetAlpha(float alpha)
        {
            var color = NoteRenderer.color;
            NoteRenderer.color = new Color(color.r, color.g, color.b, alpha);
        }

        private static void SetAlpha(SpriteRenderer spriteRenderer, float alpha)
        {
            var color = spriteRenderer.color;
            color.a = alpha;
            spriteRenderer.color = color;
        }

        private static Color SetBrigthness(Color color, float brigthnessGain)
        {
            return new Color(color.r + brigthnessGain, color.g + brigthnessGain, color.b + brigthnessGain, color.a);
        }

        /// <summary>
        /// Called at the start of SetComboState, TriggerEndAnimation and ResetNote so no earlier
        /// tier keeps emitting.
        /// </summary>
        private void HideParticlesSystem()
        {
            ComboX2Particles.Stop();
            ComboX3Particles.Stop();
            ComboX4Particles.Stop();
            ComboX5Particles.Stop();
        }
    }
}
