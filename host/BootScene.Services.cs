using System.Collections.Generic;
using UnityEngine;
using Zalvevex;
using Zalvevex.Common;

namespace Host
{
    /// <summary>
    /// The services of the boot scene: ads with their providers, the start-screen ad and the
    /// awarded-video button, geolocation, Game Center and crash reporting, their addresses pointed at the server stand-in on this
    /// machine.
    /// </summary>
    public static partial class BootScene
    {
        static partial void BuildServices()
        {
            Geolocation.Url = Server.BaseAddress + "/geo";
            AdColony.Ads.RewardedZones["zone-rewarded"] = new KeyValuePair<string, int>("reward", 1);

            var services = Child(Root, "Services", typeof(Geolocation),
                typeof(GameCenterManager), typeof(GameCenterController), typeof(CrashLogger));
            var ads = Child(services, "Ads", typeof(AdController));
            var adController = ads.GetComponent<AdController>();
            adController.configUrl = Server.BaseAddress + "/ad-config";
            Server.SetAdConfig("", adController.defaultJsonConfiguration);
            Child(ads, "UnityAds", typeof(UnityAdProvider));
            Child(ads, "AdColony", typeof(AdColonyProvider));
            Child(ads, "AdMob", typeof(AdMobProvider));

            // The start-screen ad starts with the other initializables; the awarded-video offer is on the home tab.
            Child(Initializer, "StartScreenAd", typeof(StartScreenAd));
            var home = Root.transform.Find("Menu/MainMenu/MainPanel/Tabs/HomeTab").gameObject;
            Child(home, "RewardedVideoAward", typeof(CanvasGroup), typeof(UnityEngine.UI.Button), typeof(RewardedVideoAward));
            // The standalone match board follows the connection and shows its no-internet note.
            Child(home, "MatchBoard", typeof(Zalvevex.GUI.MatchTeamScores)).GetComponent<Zalvevex.GUI.MatchTeamScores>().StandAlone = true;
        }
    }
}
