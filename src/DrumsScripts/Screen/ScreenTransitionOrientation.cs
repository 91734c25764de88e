/*
 * Directions for screen transitions; None is the zero value.
 */
namespace DrumsScripts.Screen
{
    public enum ScreenTransitionOrientation
    {
        None,

        Bottom,

        Left,

        Right,
    }
}
