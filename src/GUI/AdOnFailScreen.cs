/*
 * Shows this blurred panel after a stage fails, but only when an interstitial ad is ready for the
 * configured placement. Initialize subscribes to the failure event; the handler opens the panel
 * after a delay; OnOpen hides the continue button, shows the ad after a second delay, and reveals
 * the button one second after that.
 */
using DG.Tweening;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;

namespace Zalvevex.GUI
{
    public class AdOnFailScreen : BlurredPanel
    {
        [SerializeField] protected string _adPlacement;
        [SerializeField] protected GameObject _continueButton;
        [SerializeField] protected float _screenDelay = 0.5f;
        [SerializeField] protected float _adDelay = 0.7f;

        public override void Initialize(PanelManager manager)
        {
            base.Initialize(manager);
            // An empty placement string is turned into null before it is used in the ad calls
            // below.
            if (_adPlacement != null && _adPlacement.Length == 0) _adPlacement = null;
            CampaignMode.StageFailed += HandleStageFailed;
        }

        private void HandleStageFailed()
        {
            // If no ad is ready, the panel is not opened at all for this failure.
            if (Manager<AdController>.Instance.IsInterstitialAdReady(_adPlacement))
            {
                Timer.InvokeDelayed(_screenDelay, () => Manager.Open(this), false);
            }
        }

        public override void OnOpen()
        {
            base.OnOpen();
            _continueButton.SetActive(false);
            Timer.InvokeDelayed(_adDelay, () => Manager<AdController>.Instance.ShowInterstitial(_adPlacement, false), false);
            // The button appears one second after the ad call, e.g. at 1.7 seconds with the
            // default delay of 0.7.
            Timer.InvokeDelayed(_adDelay + 1f, () => _continueButton.SetActive(true), true);
        }
    }
}
