using System;

namespace DrumsScripts.AbTest
{
    public static class VariationUtils
    {
        /// <summary>
        /// Get VariationValue enum (VariationsValue) from variation name (String)
        /// </summary>
        /// <param name="variation">Name of variation name (String)</param>
        /// <exception cref="ArgumentException"> this exception throw when variation is unknown</exception>
        /// <returns></returns>
        public static VariationsValue GetVariationValueForString(string variation)
        {
            switch (variation)
            {
                case "control":
                    return VariationsValue.Control;
                case "variation_splashstore":
                    return VariationsValue.VariationSplashStore;
                case "carousel_image_4":
                    return VariationsValue.VariationOnBoarding;
                default:
                    throw new ArgumentException("Unknown variation " + variation);
            }
        }

        /// <summary>
        /// Get variation name from VariationsValue enum (VariationsValue)
        /// </summary>
        /// <param name="variation">Variation value (VariationsValue)</param>
        /// <exception cref="ArgumentException"> Throw when variation is unknown</exception>
        /// <returns></returns>
        public static string GetStringForVariationValue(VariationsValue variation)
        {
            switch (variation)
            {
                case VariationsValue.Control:
                    return "control";
                case VariationsValue.VariationSplashStore:
                    return "variation_splashstore";
                case VariationsValue.VariationOnBoarding:
                    return "carousel_image_4";
                default:
                    throw new ArgumentException("Unknown variation " + variation);
            }
        }
    }
}
