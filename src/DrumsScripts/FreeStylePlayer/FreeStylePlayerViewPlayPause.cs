/*
 * Which image the play/pause button shows: Play is 0, Pause is 1.
 */
namespace DrumsScripts.FreeStylePlayer
{
    public enum FreeStylePlayerViewPlayPause
    {
        Play = 0,
        Pause = 1
    }
}
