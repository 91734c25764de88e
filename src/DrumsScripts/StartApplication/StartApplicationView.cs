/*
 * Startup view that runs a load enumerator, shows a phone or iPad background and starts the drum
 * scene.
 */
using System.Collections;

namespace DrumsScripts.StartApplication
{
    public interface StartApplicationView
    {
        void StartDrumScene();

        void Load(IEnumerator loadEnumerator);

        void DisplayBackground();
        
        void DisplayIpadBackground();
    }
}
