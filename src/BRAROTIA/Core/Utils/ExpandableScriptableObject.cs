using UnityEngine;

namespace BRAROTIA.Core.Utils
{
    // Base of the settings assets whose fields the editor shows expanded in the inspector;
    // at run time it is a plain ScriptableObject.
    public abstract class ExpandableScriptableObject : ScriptableObject
    {
    }
}
