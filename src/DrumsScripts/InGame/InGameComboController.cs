/*
 * Plays the visual effects for combo levels x1 to x5: a popping title text, background particles,
 * side flames and a tinted background image. Start first moves the side flame emitters near the
 * left and right screen edges, measuring the width in world units from the canvas and camera.
 * DisplayComboMilestone is then called with each new combo level. x1 stops and clears everything,
 * and each higher level adds its own effects. Background particles, and the second pair of x5
 * flames, play only when the quality manager reports high quality.
 */
using System;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Performance;
using DrumsScripts.Quality;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.InGame
{
    public class InGameComboController : MonoBehaviour
    {
        /// <summary>
        /// Canvas and Camera are used in Start to convert the canvas width into world units, so
        /// both must be assigned before Start runs, and the Canvas must carry a CanvasScaler.
        /// </summary>
        public Canvas Canvas;
        public Camera Camera;
        
        [Header("Combo title")]
        [SerializeField] private Text _comboTitle;
        [SerializeField] private Animator _comboTitleAnimator;
        
        [Header("Combo x2")]
        [SerializeField] private ParticleSystem _comboParticleBGX2;
        
        [Header("Combo x3")]
        [SerializeField] private ParticleSystem _comboParticleBGX3;
        [SerializeField] private Image _comboBgImage;
        [SerializeField] private Color _combo3BgImageColor;
        
        [Header("Combo x4")]
        [SerializeField] private ParticleSystem _comboParticleBGX4;
        [SerializeField] private ParticleSystem _comboFlameX4Left;
        [SerializeField] private ParticleSystem _comboFlameX4Right;
        [SerializeField] private Color _combo4BgImageColor;
        
        [Header("Combo x5")]
        [SerializeField] private ParticleSystem _comboParticleBGX5;
        [SerializeField] private ParticleSystem _comboFlameX5Left1;
        [SerializeField] private ParticleSystem _comboFlameX5Left2;
        [SerializeField] private ParticleSystem _comboFlameX5Right1;
        [SerializeField] private ParticleSystem _comboFlameX5Right2;
        [SerializeField] private Color _combo5BgImageColor;
        
        private static readonly int AnimationComboTitleIdleHash = Animator.StringToHash("Idle");
        private static readonly int AnimationComboTitlePopupHash = Animator.StringToHash("Popup");
        /// <summary>
        /// Fraction of the world width kept free between each screen edge and the flames.
        /// </summary>
        private const float MarginHorizontalPercent = 0.05f;

        private QualityManager _qualityManager;
        
        private void Awake()
        {
            _qualityManager = ApplicationGraph.GetQualityManager();
        }

        // Use this for initialization
        private void Start ()
        {
            // Example: a world width of 10 gives a margin of 0.5 and a posX of 4.5, so left flames
            // go to x = -4.5 and right flames to x = 4.5. Only x changes; y and z keep their scene
            // values.
            float screenWidthWorld = GetWidthWorld();
            float marginHorizontal = screenWidthWorld * MarginHorizontalPercent;
          
            float posX = screenWidthWorld / 2 - marginHorizontal;
          
            Vector3 worldPositionLeft = _comboFlameX4Left.transform.position;
            worldPositionLeft.x = -posX;
            _comboFlameX4Left.transform.position = worldPositionLeft;
          
            Vector3 worldPositionRight = _comboFlameX4Right.transform.position;
            worldPositionRight.x = posX;
            _comboFlameX4Right.transform.position = worldPositionRight;
            
            
            
            Vector3 worldPositionX5Left1 = _comboFlameX5Left1.transform.position;
            worldPositionX5Left1.x = -posX;
            _comboFlameX5Left1.transform.position = worldPositionX5Left1;
          
            Vector3 worldPositionX5Right1 = _comboFlameX5Right1.transform.position;
            worldPositionX5Right1.x = posX;
            _comboFlameX5Right1.transform.position = worldPositionX5Right1;
            
            
            Vector3 worldPositionX5Left2 = _comboFlameX5Left2.transform.position;
            worldPositionX5Left2.x = -posX;
            _comboFlameX5Left2.transform.position = worldPositionX5Left2;
          
            Vector3 worldPositionX5Right2 = _comboFlameX5Right2.transform.position;
            worldPositionX5Right2.x = posX;
            _comboFlameX5Right2.transform.position = worldPositionX5Right2;
        }

        public void DisplayComboMilestone(PerformanceCombo scoreCombo)
        {
            // Quality is read on every call, so a quality change takes effect at the next
            // milestone.
            bool allowsDisplayParticles = _qualityManager.GetQuality() == Quality.Quality.High;
            switch (scoreCombo)
            {
                case PerformanceCombo.ComboX1:
                    ReturnToComboX1();
                    break;
                case PerformanceCombo.ComboX2:
                    PopComboTitle("x2");
                    if (allowsDisplayParticles)
                    {
                        _comboParticleBGX2.Play();
                    }
                    break;
                case PerformanceCombo.ComboX3:
                    PopComboTitle("x3");
                    if (allowsDisplayParticles)
                    {
                        _comboParticleBGX3.Play();
                    }
                    // The background image is shown at x3. x4 and x5 only recolour it, and it
                    // stays visible until a return to x1 hides it.
                    _comboBgImage.gameObject.SetActive(true);
                    _comboBgImage.color = _combo3BgImageColor;
                    break;
                case PerformanceCombo.ComboX4:
                    PopComboTitle("x4");
                    if (allowsDisplayParticles)
                    {
                        _comboParticleBGX4.Play();
                    }
                    // The x4 flames play at any quality, unlike the background particles.
                    _comboFlameX4Left.Play();
                    _comboFlameX4Right.Play();
                    
                    _comboBgImage.color = _combo4BgImageColor;
                    break;
                case PerformanceCombo.ComboX5:
                    PopComboTitle("x5");
                    // The first pair of x5 flames plays at any quality; the second pair joins it
                    // only at high quality.
                    _comboFlameX5Left1.Play();
                    _comboFlameX5Right1.Play();
                    _comboBgImage.color = _combo5BgImageColor;
                    if (allowsDisplayParticles)
                    { 
                        _comboParticleBGX5.Play();
                        _comboFlameX5Left2.Play();
                        _comboFlameX5Right2.Play();
                    }
                    break;
                default:
                    // Any combo value outside the five handled ones throws instead of being
                    // ignored.
                    throw new ArgumentOutOfRangeException(nameof(scoreCombo), scoreCombo, null);
            }
        }

        private void PopComboTitle(string comboTitle)
        {
            _comboTitle.text = comboTitle;
            _comboTitleAnimator.Play(AnimationComboTitlePopupHash);
        }
        
        /// <summary>
        /// Stop on its own lets particles that were already emitted finish their lifetime. Clear
        /// removes them at once, so the x1 reset leaves nothing on screen.
        /// </summary>
        private void ReturnToComboX1()
        {
            // Returns the title animator to its idle state.
            _comboTitleAnimator.Play(AnimationComboTitleIdleHash);
            _comboBgImage.gameObject.SetActive(false);
            
            _comboParticleBGX2.Stop();
            _comboParticleBGX2.Clear();
            
            _comboParticleBGX3.Stop();
            _comboParticleBGX3.Clear();

            _comboParticleBGX4.Stop();
            _comboParticleBGX4.Clear();
            
            _comboParticleBGX5.Stop();
            _comboParticleBGX5.Clear();
            
            _comboFlameX4Left.Stop();
            _comboFlameX4Right.Stop();
            _comboFlameX4Left.Clear();
            _comboFlameX4Right.Clear();
            
            _comboFlameX5Left1.Stop();
            _comboFlameX5Left2.Stop();
            _comboFlameX5Right1.Stop();
            _comboFlameX5Right2.Stop();
            _comboFlameX5Left1.Clear();
            _comboFlameX5Left2.Clear();
            _comboFlameX5Right1.Clear();
            _comboFlameX5Right2.Clear();
        }
        
        private float GetWidthWorld()
        {
            // canvasWidth is the reference width times the canvas scale factor, which gives a
            // width in screen pixels. Projecting screen x = 0 and x = canvasWidth through the
            // camera and subtracting gives that width in world units. Example: a reference width
            // of 1080 at scale factor 1 projects pixels 0 and 1080.
            CanvasScaler canvasScaler = Canvas.gameObject.GetComponent<CanvasScaler>();
            float canvasWidth = Canvas.scaleFactor * canvasScaler.referenceResolution.x;
            Vector3 worldMin = Camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
            Vector3 worldMax = Camera.ScreenToWorldPoint(new Vector3(canvasWidth, 0, 0));
            return worldMax.x - worldMin.x;
        }
    }
}
