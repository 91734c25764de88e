using UnityEngine;

namespace BRAROTIA.Core.Settings
{
    // Settings shared by the BRAROTIA packages: which build (prototype or BRAROTIA) is made
    [CreateAssetMenu(fileName = "CoreSettings.asset", menuName = "BRAROTIA/Core/CoreSettings")]
    public class CoreSettings : ScriptableObject
    {
        public BuildTarget CurrentBuildTarget;
    }
}
