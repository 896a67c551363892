using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Opens the store pages of the game: the Google Play page on Android, the App Store page on
    /// iOS.
    /// </summary>
    public static class OpenURL
    {
        public const string GOOGLE_PLAY_URL = "market://details?id=";
        public const string APP_STORE_URL = "itms-apps://itunes.apple.com/app/id";

        /// <summary>id is the bundle identifier on Android and the App Store id on iOS.</summary>
        public static void RateUs(string id)
        {
#if UNITY_IOS
            Application.OpenURL(APP_STORE_URL + id);
#else
            Application.OpenURL(GOOGLE_PLAY_URL + id);
#endif
        }
    }
}
