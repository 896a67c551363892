/*
 * Offers a skip after a failed campaign stage. On failure, if the skipper allows it, the fade-in
 * tweens run, the button becomes interactable, and either the ad or the price variant is shown. At
 * stage completion or the next round start, a visible button fades out and then becomes
 * non-interactable. Clicks hand off to the skipper.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class SkipButton : MonoBehaviour
    {
        public StageSkipper skipper;
        public CanvasGroup canvasGroup;
        public Button button;
        public GameObject videoSkip;
        public GameObject priceSkip;
        private List<Tween> _fadeIn;
        private Tweener _fadeOut;

        // Use this for initialization
        void Awake()
        {
            // These handlers are added in Awake; the static ones are removed in OnDestroy.
            button.onClick.AddListener(Click);
            CampaignMode.StageFailed += HandleStageFailed;
            CampaignMode.StageCompleted += HandleStageCompleted;
            RoundManager.Started.Add(HandleRoundStart);
        }

        void OnDestroy()
        {
            CampaignMode.StageFailed -= HandleStageFailed;
            CampaignMode.StageCompleted -= HandleStageCompleted;
            RoundManager.Started.Remove(HandleRoundStart);
        }

        void Start()
        {
            canvasGroup.alpha = 1;
            _fadeOut =
                canvasGroup.DOFade(0, 0.3f)
                    .SetAutoKill(false).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        // Interactivity is dropped only once the fade has finished.
                        button.interactable = false;
                    })
                    .Pause();
            canvasGroup.alpha = 0;
            // Fade-in tweens are looked up by id, so they must already exist under that id when
            // Start runs.
            _fadeIn = DOTween.TweensById("skipButton.fadeIn");
        }

        void HandleStageCompleted(StageCompletedParams obj)
        {
            // Only a button that is still showing is faded out; at alpha 0 nothing is restarted.
            if (canvasGroup.alpha > 0)
            {
                _fadeOut.Restart();
            }
        }

        void HandleRoundStart()
        {
            if (canvasGroup.alpha > 0)//If it was shown last round
            {
                _fadeOut.Restart();
            }
        }

        void HandleStageFailed()
        {
            if (skipper.CanSkip)
            {
                for (int i = 0; i < _fadeIn.Count; i++)
                {
                    _fadeIn[i].Restart();
                }
                button.interactable = true;
                // Exactly one of the two skip variants is active, chosen by whether an ad can be
                // watched.
                videoSkip.SetActive(skipper.CanSkipWithAd);
                priceSkip.SetActive(!skipper.CanSkipWithAd);
            }
        }

        void OnEnable()
        {
            canvasGroup.alpha = 0;
            button.interactable = false;
        }

        void HandleCanSkip()
        {
        }

        void Click()
        {
            skipper.Skip();
        }
    }

}
