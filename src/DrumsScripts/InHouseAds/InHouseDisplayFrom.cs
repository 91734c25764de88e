/*
 * Where an in-house ad request came from; Other is the manager's default.
 */
namespace DrumsScripts.InHouseAds
{
    public enum InHouseDisplayFrom
    {
        StartApplication = 0,
        ResultScreen = 1,
        Other = 2,
    }
}
