/*
 * Keeps the carousel test variation assigned to a user as a VariationStorageContainer, so the same
 * container can be read back later.
 */
namespace DrumsScripts.OnBoarding
{
    public interface OnBoardingVariationStorage
    {
        /// <summary>
        ///  Saves the current variation for this user.
        /// </summary>
        /// <param name="variation">slide variation.</param>
        void SaveVariation(VariationStorageContainer variation);

        /// <summary>
        ///  Get this user's variation
        /// </summary>
        /// <returns>Variation to use for this user.</returns>
        VariationStorageContainer GetVariation();
    }
}
