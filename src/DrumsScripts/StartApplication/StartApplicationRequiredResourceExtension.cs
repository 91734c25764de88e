/*
 * A startup resource that says whether it needs loading and loads itself as an enumerator.
 */
using System.Collections;

namespace DrumsScripts.StartApplication
{
    public interface StartApplicationRequiredResourceExtension
    {
        IEnumerator Load();

        bool NeedToBeLoaded();
    }
}
