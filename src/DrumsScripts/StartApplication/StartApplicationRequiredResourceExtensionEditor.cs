using System.Collections;
using UnityEngine;

namespace DrumsScripts.StartApplication
{
    /// <summary>
    /// Class that manage external resource and user required interaction
    /// before starting the main content.
    /// </summary>
    public class StartApplicationRequiredResourceExtensionEditor : StartApplicationRequiredResourceExtension
    {
        public StartApplicationRequiredResourceExtensionEditor()
        {
        }
    
        public IEnumerator Load()
        {
            yield return new WaitForSeconds(1.0f);
        }

        public bool NeedToBeLoaded()
        {
            return true;
        }
    }
}
