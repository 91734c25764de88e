/*
 * Enables or disables a drum container; nothing is returned.
 */
namespace DrumsScripts.InGame
{
    public interface DrumContainerView
    {
        void EnableContainer();
        void DisableContainer();
    }
}
