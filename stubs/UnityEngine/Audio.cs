// Stand-in for Unity's audio components: AudioListener (the scene's ears; nothing is heard).
namespace UnityEngine
{
    public sealed partial class AudioListener : Behaviour
    {
    }
}
