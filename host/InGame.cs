using DrumsScripts.InGame;
using UnityEngine;

namespace DrumsHost
{
    /// <summary>
    /// The in-game screen's parts that the game reaches through more than one reference.
    /// </summary>
    public static class InGame
    {
        public static InGameScreenBehaviour Build(InGameScreenBehaviour screen)
        {
            var message = (StartGameMessage)Blank.Get(screen, "_startMessage");
            Blank.Set(screen, "_startMessageAnimator", message.GetComponent<Animator>() ?? message.gameObject.AddComponent<Animator>());
            return screen;
        }
    }
}
