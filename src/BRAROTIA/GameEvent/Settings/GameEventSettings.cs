/*
 * Settings asset holding the event endpoint URLs and two AppsFlyer config sets. AppsFlyerConfig
 * picks the prototype set when the core settings' build target is Prototype, and the other set
 * otherwise.
 */
using JetBrains.Annotations;

using BRAROTIA.Core.Settings;
using BRAROTIA.Core.Utils;

using UnityEngine;

namespace BRAROTIA.GameEvent.Settings
{
    [CreateAssetMenu(fileName = "GameEventSettings.asset", menuName = "BRAROTIA/GameEvent/GameEventSettings")]
    public class GameEventSettings : ExpandableScriptableObject
    {
        public CoreSettings InternalCoreSettings;
        
        public AppsFlyerVariables AppsFlyerConfigForPrototypeVersion;
        public AppsFlyerVariables AppsFlyerConfigForBrarotiaVersion;

        [UsedImplicitly]
        public string EndPointUrlForDevelopment;
        [UsedImplicitly]
        public string EndPointUrlForProduction;

        /// <summary>
        /// InternalCoreSettings must be assigned, or reading this throws NullReferenceException.
        /// </summary>
        public AppsFlyerVariables AppsFlyerConfig => InternalCoreSettings.CurrentBuildTarget == BuildTarget.Prototype
            ? AppsFlyerConfigForPrototypeVersion
            : AppsFlyerConfigForBrarotiaVersion;
        
        /// <summary>
        /// Always returns the production URL, whatever the build target.
        /// </summary>
        public string EndPoint => EndPointUrlForProduction;
    }
}
