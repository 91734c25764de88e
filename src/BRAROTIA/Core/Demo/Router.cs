using UnityEngine.SceneManagement;

namespace BRAROTIA.Core.Demo
{
    // Navigation between the package demo scenes; the main demo screen is the first scene of the build
    public static class Router
    {
        private const int MainDemoSceneBuildIndex = 0;

        public static void GoToMainDemoScreen()
        {
            SceneManager.LoadScene(MainDemoSceneBuildIndex);
        }
    }
}
