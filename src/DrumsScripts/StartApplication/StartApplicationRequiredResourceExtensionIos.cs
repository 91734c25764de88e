using System.Collections;

namespace DrumsScripts.StartApplication
{
    /// <summary>
    /// Class that manage external resource and user required interaction
    /// before starting the main content.
    /// </summary>
    public class StartApplicationRequiredResourceExtensionIos : StartApplicationRequiredResourceExtension
    {
        public StartApplicationRequiredResourceExtensionIos()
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
