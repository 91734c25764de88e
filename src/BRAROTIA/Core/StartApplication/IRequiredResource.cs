using System.Collections;
using UnityEngine.UI;

namespace BRAROTIA.Core.StartApplication
{
    public interface IRequiredResource
    {
        /// <summary>
        /// Can be used to skip a required resource, like PlatformSdk
        /// </summary>
        /// <returns></returns>
        bool NeedToBeLoaded();

        IEnumerator Load(Text statusText);
    }
}
