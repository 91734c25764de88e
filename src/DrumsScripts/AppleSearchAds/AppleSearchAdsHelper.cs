/*
 * Forwards two identifiers to a native function linked into the app binary through "__Internal",
 * the form Unity uses for statically linked iOS plugins.
 */
using System.Runtime.InteropServices;

namespace DrumsScripts.AppleSearchAds
{
    public class AppleSearchAdsHelper
    {
        [DllImport("__Internal")]
        private static extern void _getAndSendAppleSearchAdsInformations(string appsFlyerId, string installId);

        public static void GetAndSendAppleSearchAdsInformations(string appsFlyerId, string installId)
        {
                _getAndSendAppleSearchAdsInformations(appsFlyerId, installId);
        }
    }
}
