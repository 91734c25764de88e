/*
 * Starts the drums scene and is told when onboarding is over.
 */
namespace DrumsScripts.DrumsScene
{
    public interface DrumsSceneLauncher
    {
        void StartScene();
        void OnOnboardingOver();
    }
}
