/*
 * Decides which combo-tier effects and good-hit particles a play column shows, based on the combo
 * reached and the current graphics quality, and drives them through the InGameColumnScreen
 * methods. The view forwards DisplayGood and DisplayComboMilestone here, and this presenter calls
 * back into the view's enable, play, stop and disable methods. Start subscribes to the sheet-ended
 * event and OnDestroy removes that subscription.
 */
namespace DrumsScripts.InGameColumn
{
    using System;
    using Performance;
    using Quality;
    using Common;

    public class InGameColumnPresenter
    {
        private readonly InGameColumnScreen _screen;
        private readonly PerformanceManager _performanceManager;
        private readonly QualityManager _qualityManager;

        public InGameColumnPresenter(InGameColumnScreen screen,
            PerformanceManager performanceManager, QualityManager qualityManager)
        {
            Precondition.CheckNotNull(screen);
            Precondition.CheckNotNull(performanceManager);
            Precondition.CheckNotNull(qualityManager);

            _screen = screen;
            _performanceManager = performanceManager;
            _qualityManager = qualityManager;
        }

        /// <summary>
        /// Subscribing here rather than in the constructor ties the handler to the view's
        /// Start/OnDestroy pair; without the removal in OnDestroy the performance manager would
        /// keep calling into a destroyed view.
        /// </summary>
        public void Start()
        {
            _performanceManager.OnSheetEnded += PerformanceManagerOnOnSheetEnded;
        }

        public void OnDestroy()
        {
            _performanceManager.OnSheetEnded -= PerformanceManagerOnOnSheetEnded;
        }

        public void OnDisplayComboMilestone(PerformanceCombo performanceCombo)
        {
            // On Low quality every combo tier object is disabled whatever the combo is, so no
            // combo particles appear at all.
            var quality = _qualityManager.GetQuality();
            if (quality == Quality.Low)
            {
                _screen.DisableCombo2();
                _screen.DisableCombo3();
                _screen.DisableCombo4();
                _screen.DisableCombo5();
                return;
            }

            // For each tier, the tier just below is stopped rather than disabled, so its object
            // stays active while it stops emitting, and lower tiers are disabled; e.g. ComboX4
            // disables 2, stops 3, enables and plays 4, and disables 5. ComboX1 turns everything
            // off, and any other value throws.
            switch (performanceCombo)
            {
                case PerformanceCombo.ComboX1:
                    _screen.DisableCombo2();
                    _screen.DisableCombo3();
                    _screen.DisableCombo4();
                    _screen.DisableCombo5();
                    break;

                case PerformanceCombo.ComboX2:
                    _screen.EnableCombo2();
                    _screen.PlayCombo2();
                    _screen.DisableCombo3();
                    _screen.DisableCombo4();
                    _screen.DisableCombo5();
                    break;

                case PerformanceCombo.ComboX3:
                    _screen.StopCombo2();
                    _screen.EnableCombo3();
                    _screen.PlayCombo3();
                    _screen.DisableCombo4();
                    _screen.DisableCombo5();
                    break;

                case PerformanceCombo.ComboX4:
                    _screen.DisableCombo2();
                    _screen.StopCombo3();
                    _screen.EnableCombo4();
                    _screen.PlayCombo4();
                    _screen.DisableCombo5();
                    break;

                case PerformanceCombo.ComboX5:
                    _screen.DisableCombo2();
                    _screen.DisableCombo3();
                    _screen.StopCombo4();
                    _screen.EnableCombo5();
                    _screen.PlayCombo5();
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(performanceCombo), performanceCombo, null);
            }
        }

        /// <summary>
        /// The good animation plays at every quality; only the extra particle burst is skipped on
        /// Low.
        /// </summary>
        public void OnDisplayGood()
        {
            _screen.DisplayGoodAnimation();

            
            var quality = _qualityManager.GetQuality();
            if (quality == Quality.Low)
            {
                return;
            }

            _screen.DisplayGoodParticle();
        }

        /// <summary>
        /// When the sheet ends all four combo systems stop emitting, but their objects stay active;
        /// the result argument is not used.
        /// </summary>
        private void PerformanceManagerOnOnSheetEnded(EndPerformanceResult endPerformanceResult)
        {
            _screen.StopCombo2();
            _screen.StopCombo3();
            _screen.StopCombo4();
            _screen.StopCombo5();
        }
    }
}
