using System;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.OnBoarding
{
    /// <summary>
    /// Simple pager that updates the color of dots according to the current page.
    /// </summary>
    public class OnBoardingPager : MonoBehaviour
    {
        /// <summary>
        /// All the dots displayed to the user.
        /// </summary>
        public Image[] Dots;

        /// <summary>
        /// Color of dots that are to be displayed when not selected
        /// </summary>
        public Color NotSelectedColor;

        /// <summary>
        /// Color of the dot that is to be displayed when selected
        /// </summary>
        public Color SelectedColor;

        /// <summary>
        /// Mark the first dot like the active one.
        /// </summary>
        private void Awake()
        {
            OnPageIndexChanged(0);
        }

        /// <summary>
        /// Notify the manager of a new page being displayed.
        /// </summary>
        /// <param name="newPageIndex">
        /// Index of displayed page
        /// </param>
        public void OnPageIndexChanged(int newPageIndex)
        {
            var newPageIndexLegal = Math.Min(Math.Max(0, newPageIndex), Dots.Length - 1);

            foreach (Image dot in Dots)
            {
                dot.color = NotSelectedColor;
            }

            Dots[newPageIndexLegal].color = SelectedColor;
        }
    }
}
