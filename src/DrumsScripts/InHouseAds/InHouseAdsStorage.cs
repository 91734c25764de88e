/*
 * Persists a single int count of ads shown.
 */
namespace DrumsScripts.InHouseAds
{
    public interface InHouseAdsStorage
    {
        int ReadNumberOfAdsShown();
        void WriteNumberOfAdsShown(int numberOfAdsShown);
    }
}
