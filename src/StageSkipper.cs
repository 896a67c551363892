using System;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
    /// <summary>
    /// Lets the player pass a failed campaign stage: the stage counts as completed, with no
    /// awards, and the next one starts. The skip is paid with a rewarded video when one is ready,
    /// otherwise with the price.
    /// </summary>
    public class StageSkipper : MonoBehaviour
    {
        public static event Action StageSkipped = delegate { };

        [SerializeField]
        protected Price _price;

        [SerializeField]
        protected string _adPlacement;

        /// <summary>
        /// The last stage cannot be skipped: there is no stage after it.
        /// </summary>
        public bool CanSkip
        {
            get { return CampaignMode.HasNextStage(); }
        }

        public bool CanSkipWithAd
        {
            get { return Manager<AdController>.Instance.IsRewardedAdReady(_adPlacement); }
        }

        public void Skip()
        {
            if (CanSkipWithAd)
            {
                // Only a video watched to the end skips the stage.
                Manager<AdController>.Instance.ShowRewardedVideo((isSuccess) =>
                {
                    if (isSuccess)
                        DoSkip();
                }, true, _adPlacement);
            }
            else if (CurrencyManager.MakePurchase(_price))
            {
                DoSkip();
            }
        }

        private void DoSkip()
        {
            CampaignMode.Stages.SetCompleted(CampaignMode.CurrentStage);
            StageSkipped();
            CampaignMode.StartNextStage();
        }
    }
}
