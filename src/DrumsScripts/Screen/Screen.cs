/*
 * Base screen contract; Show and Hide use Bottom when no orientation is passed.
 */
namespace DrumsScripts.Screen
{
    public interface Screen
    {
        void Show(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void Hide(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);
    }
}
