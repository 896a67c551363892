/*
 * On Init, schedules a start-screen interstitial after showDelay seconds, skipping first sessions
 * and disabled placements.
 */
using Zalvevex.Common;

namespace Zalvevex
{
    public class StartScreenAd : BaseInitializable
    {
        public float showDelay = 1f;
        public string placementName = "StartScreen";

        public override void Init()
        {
            if (GameStartMode.IsFirstSession)
                return;

            // The placement check runs once at Init; the delayed call does not repeat it.
            if (Manager<AdController>.Instance.IsPlacementEnabled(placementName))
                Timer.InvokeDelayed(showDelay, () => {
                    Manager<AdController>.Instance.ShowInterstitial(placementName, true);
                }, false);
        }
    }
}
