/*
 * Rating dialog view with a hide call and a star display that takes a count.
 */
using DrumsScripts.Screen;

namespace DrumsScripts.Rating.Dialog
{
    public interface RatingDialogView : Screen.Screen
    {
        void HideView();

        void DisplaySelectedStars(int nbStars);
    }
}
