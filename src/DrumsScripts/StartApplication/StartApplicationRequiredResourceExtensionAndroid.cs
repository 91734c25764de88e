using System.Collections;

namespace DrumsScripts.StartApplication
{
    /// <summary>
    /// Class that manage external resource and user required interaction
    /// before starting the main content.
    /// </summary>
    public class StartApplicationRequiredResourceExtensionAndroid : StartApplicationRequiredResourceExtension
    {
        public StartApplicationRequiredResourceExtensionAndroid()
        {
        }
    
        public IEnumerator Load()
        {
            return null;
        }

        public bool NeedToBeLoaded()
        {
            return false;
        }
    }
}
