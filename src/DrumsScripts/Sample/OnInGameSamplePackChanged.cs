/*
 * The same signal as the free-style one, but for the in-game pack.
 */
namespace DrumsScripts.Sample
{
    public delegate void OnInGameSamplePackChanged();
}
