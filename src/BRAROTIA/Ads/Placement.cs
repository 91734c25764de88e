using System;

namespace BRAROTIA.Ads {

    using UnityEngine;

    using BRAROTIA.Core.Settings;

// Basic object containing all required information in order to load or display a content
    public abstract class Placement : ScriptableObject {
        // Configuration from one point to another
        public CoreSettings InternalCoreSettings;

        // Prototype IDs
        [Header("Prototype ids")]
        public string InternalPlacementIdIos;
        public string InternalPlacementIdAndroid;

        // BRAROTIA IDs
        [Header("BRAROTIA ids")]
        public string InternalPlacementIdIosBRAROTIA;
        public string InternalPlacementIdAndroidBRAROTIA;

        // States
        [HideInInspector]
        public PlacementLoadingState LoadingState;

        [HideInInspector]
        public PlacementDisplayState DisplayState;

        [HideInInspector]
        public PlacementInteractionState InteractionState;

        //completion blocks
        private Action<PlacementLoadingState> _loadingCompletionAction;
        private Action<PlacementShowHideResult> _displayCompletionAction;
        private Action<PlacementInteractionState> _closingCompletionAction;

        // Api
        public abstract PlacementType GetPlacementType();

        //get ID depending on current build
        public string GetPlacementId() {
            return InternalCoreSettings.CurrentBuildTarget == BuildTarget.Prototype ? InternalPlacementIdAndroid : InternalPlacementIdAndroidBRAROTIA;
        }

        //prepare new oading process by applying right input
        public void PrepareForNewLoading() {
            LoadingState = PlacementLoadingState.NotLoaded;
            _loadingCompletionAction = null;
        }

        //prepare new display process by applying right input
        public void PrepareForNewDisplay() {
            DisplayState = PlacementDisplayState.NotDisplayed;
            InteractionState = PlacementInteractionState.None;
            _displayCompletionAction = null;
            _closingCompletionAction = null;
        }

        //set completion callback block for current loading process
        public void SetLoadingCompletionAction(Action<PlacementLoadingState> loadingCompletionAction) {
            _loadingCompletionAction = loadingCompletionAction;
        }

        //Call current completion callback block for loading process with current state
        public void NotifyLoadingCompleted() {
            if (_loadingCompletionAction != null) {
                _loadingCompletionAction(LoadingState);
            }
        }

        //set completion callback block for current display process
        public void SetDisplayCompletionAction(Action<PlacementShowHideResult> displayCompletionAction) {
            _displayCompletionAction = displayCompletionAction;
        }

        //set completion callback block for current display closing
        public void SetClosingCompletionAction(Action<PlacementInteractionState> closingCompletionAction) {
            _closingCompletionAction = closingCompletionAction;
        }

        //Call current completion callback block for display process with current state
        public void NotifyDisplayStateDidChange() {
            switch (DisplayState) {
                case PlacementDisplayState.Displayed:
                    if (_displayCompletionAction != null) {
                        _displayCompletionAction(PlacementShowHideResult.ShowHideSucceeded);
                    }
                    break;
                case PlacementDisplayState.NotDisplayed:
                    if (_closingCompletionAction != null) {
                        _closingCompletionAction(InteractionState);
                    }
                    break;
                default:
                    break;
            }
        }

    }

}
