/*
 * Runs the store row of the catalogue list. Start picks the content padding from the notch flag
 * and subscribes to feature-discovery changes, and OnDestroy removes that subscription. The row's
 * list index, shared through _listIndex, sets an alternating background and decides whether the
 * row is dimmed. The row is dimmed while CataloguePlayMusic is still ToDiscover, except when it
 * sits at list index 0. A row click and a button click both open the store screen the same way.
 */
using JetBrains.Annotations;
using DrumsScripts.Common;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.Screen;
using DrumsScripts.Store;

namespace DrumsScripts.Catalogue
{
    public class CatalogueRowStorePresenter
    {
        private readonly CatalogueRowStoreView _view;

        private readonly ScreenManager _screenManager;
        private readonly FeatureDiscoveryManager _featureDiscoveryManager;

        private readonly bool _deviceWithNotch;

        /// <summary>
        /// -1 marks "no index yet". It is not 0, so a row without an index is dimmed while
        /// discovery is pending.
        /// </summary>
        private int _listIndex = -1;

        public CatalogueRowStorePresenter(
            CatalogueRowStoreView view,
            ScreenManager screenManager,
            FeatureDiscoveryManager featureDiscoveryManager,
            bool deviceWithNotch)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(featureDiscoveryManager);

            _view = view;
            _screenManager = screenManager;
            _featureDiscoveryManager = featureDiscoveryManager;
            _deviceWithNotch = deviceWithNotch;
        }

        public void Start()
        {
            // The flag is fixed at construction, so the padding is set once and never updated.
            if (_deviceWithNotch)
            {
                _view.EnableHorizontalPadding();
            }
            else
            {
                _view.DisableHorizontalPadding();
            }

            _featureDiscoveryManager.DiscoveryStateChangeEvent += FeatureDiscoveryManagerOnDiscoveryStateChangeEvent;
            SyncDimForeground();
        }

        public void OnDestroy()
        {
            _featureDiscoveryManager.DiscoveryStateChangeEvent -= FeatureDiscoveryManagerOnDiscoveryStateChangeEvent;
        }

        public void OnRowClicked()
        {
            OpenStore();
        }

        public void OnButtonClicked()
        {
            OpenStore();
        }

        public void OnListIndexChanged(int listIndex)
        {
            _listIndex = listIndex;

            // Even indices get the darker background and odd ones the lighter, so 0, 1, 2 go
            // darker, lighter, darker. In C#, -1 % 2 is -1, so a negative odd index takes the
            // lighter branch.
            if (listIndex % 2 == 0)
            {
                _view.SetRowBackgroundDarker();
            }
            else
            {
                _view.SetRowBackgroundLighter();
            }

            // The dimming rule depends on the index, so a new index must re-run it.
            SyncDimForeground();
        }

        private void OpenStore()
        {
            _screenManager.ShowStoreScreen(StoreOpeningOrigin.CatalogueNavBar,
                ScreenTransitionOrientation.Bottom);
        }

        private void FeatureDiscoveryManagerOnDiscoveryStateChangeEvent(Feature feature, DiscoveryState state)
        {
            // Changes to other features cannot affect this row's dimming.
            if (feature != Feature.CataloguePlayMusic)
            {
                return;
            }

            SyncDimForeground();
        }

        private void SyncDimForeground()
        {
            var cataloguePlayMusicDiscoveryState =
                _featureDiscoveryManager.GetDiscoveryState(Feature.CataloguePlayMusic);

            var dimForeground =
                cataloguePlayMusicDiscoveryState == DiscoveryState.ToDiscover;

            // With CataloguePlayMusic ToDiscover, index 0 stays undimmed and index 3 is dimmed.
            // Any other discovery state undims every index.
            if (dimForeground && _listIndex != 0)
            {
                _view.EnableDimForeground();
            }
            else
            {
                _view.DisableDimForeground();
            }
        }
    }
}
