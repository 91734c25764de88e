/*
 * Opens the rating dialog; unlike Screen, its transition defaults to Left.
 */
using DrumsScripts.Screen;

namespace DrumsScripts.Rating.Dialog
{
    public interface RatingDialogScreen
    {
        void Show(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Left);
    }
}
