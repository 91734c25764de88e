namespace DrumsScripts.OnBoarding
{
    /// <summary>
    /// Manager for all interactions wtih the OnBoarding
    /// </summary>
    public class OnBoardingManagerImpl : OnBoardingManager
    {
        /// <summary>
        /// Storage for all OnBoarding related properties.
        /// </summary>
        private readonly OnBoardingStorage _onBoardingStorage;

        /// <summary>
        /// Whether the user has seen the 4rd OnBoarding slide.
        /// </summary>
        private bool _hasSeenOnBoarding4thSlide;
        
        /// <summary>
        /// Whether the user has seen the whole OnBoarding
        /// </summary>
        private bool _hasCompletedFullOnBoarding;

        /// <summary>
        /// Instantiate a capability of manager any OnBoarding properties and their
        /// semantics.
        /// </summary>
        /// <param name="onBoardingStorage">
        /// Storage which handles any OnBoarding Related Properties.
        /// </param>
        public OnBoardingManagerImpl(OnBoardingStorage onBoardingStorage)
        {
            _onBoardingStorage = onBoardingStorage;
            _hasCompletedFullOnBoarding = _onBoardingStorage.ReadOnBoardingCompletion();
            _hasSeenOnBoarding4thSlide = _onBoardingStorage.ReadOnBoardingSeen4thSlide();
        }

        /// <summary>
        /// Whether or not the user has seen the 4rd OnBoarding Slide.
        /// </summary>
        /// <returns>
        /// <c>true</c>, if the 4rd OnBoarding slide was seen, <c>false</c> otherwise.
        /// </returns>
        public bool HasSeenOnBoarding4thSlide()
        {
            return _hasSeenOnBoarding4thSlide;
        }

        /// <summary>
        /// Whether or not the user has completed the whole On Boarding
        /// process.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the On Boarding has been completed,
        /// <c>false</c> otherwise.
        /// </returns>
        public bool HasCompletedOnBoarding()
        {
            return _hasCompletedFullOnBoarding;
        }

        /// <summary>
        /// Mark the On Boarding as completed.
        /// </summary>
        /// <param name="seen4thSlide">
        /// Whether the user has seen the 4rd slide or not.
        /// </param>
        /// <param name="completion">
        /// Whether the user completed the whole On Boarding process
        /// or not.
        /// </param>
        public void MarkOnBoardingAsCompleted(bool seen4thSlide, bool completion)
        {
            _hasSeenOnBoarding4thSlide = seen4thSlide;
            _hasCompletedFullOnBoarding = completion;
            _onBoardingStorage.WriteOnBoardingCompletion(_hasSeenOnBoarding4thSlide,
                _hasCompletedFullOnBoarding);
        }
    }
}
