/*
 * Play modes; NormalGame is the zero value and ScreenManager's default.
 */
namespace DrumsScripts.Training
{
    public enum GameMode
    {
        NormalGame,
        Training,
        Tutorial
    }
}
