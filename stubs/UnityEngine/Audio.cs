// Stand-in for Unity's audio components: AudioListener (the scene's ears; plain state, nothing is heard).
namespace UnityEngine
{
    public sealed partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
