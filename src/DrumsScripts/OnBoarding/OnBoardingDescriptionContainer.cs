using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.OnBoarding
{
    /// <summary>
    /// Description container for an OnBoarding slide description respecting a certain sizing
    /// convention.
    /// </summary>
    public class OnBoardingDescriptionContainer : MonoBehaviour
    {
        /// <summary>
        /// Index of the slide
        /// </summary>
        [SerializeField] private OnBoardingSlideNumber _slideNumber;
        
        /// <summary>
        /// Title of the slide
        /// </summary>
        [SerializeField] private Text _title;

        /// <summary>
        /// Title on iPad must be 126
        /// </summary>
        private const int TitleSizeIpad = 126;
        
        /// <summary>
        /// Title on iPhone X must be 90
        /// </summary>
        private const int TitleIphoneX = 90;
        
        /// <summary>
        /// Title on iPhone must be 98
        /// </summary>
        private const int TitleIphone = 98;

        /// <summary>
        /// Setup the title font size.
        /// </summary>
        private void Awake()
        {
            _title.fontSize = GetTitleSize();
        }
        
        /// <summary>
        /// Retrieve the title component inside this container
        /// </summary>
        /// <returns>
        /// The title component
        /// </returns>
        public Text GetTitleText()
        {
            return _title;
        }

        /// <summary>
        /// Retrieve the font size for the title. The size is 98 on every platform.
        /// </summary>
        /// <returns>
        /// The size of the title.
        /// </returns>
        private static int GetTitleSize()
        {
            return TitleIphone;
        }
    }
}
