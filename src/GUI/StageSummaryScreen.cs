/*
 * A post-stage summary panel driven by CampaignMode.StageCompleted. The handler hides the footer
 * and the Continue button, waits _showDelay, opens the panel and sets the success or perfect
 * visuals. ShowFooter shows the footer, after an interstitial ad when one is ready, but only while
 * no alerts are pending. Otherwise it shows Continue. ContinueClick plays the badge move-out
 * tweens, shows the pending alerts, then replays move-in and calls ShowFooter again.
 */
using System.Collections.Generic;
using DG.Tweening;
using Zalvevex.Common.GUI;
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

namespace Zalvevex.GUI {
  public class StageSummaryScreen : BlurredPanel {
    
    private const string SUCCES_HEADER_TAG = "StageSummary_success_header";

    private const string FAILED_HEADER_TAG = "StageSummary_failed_header";

    [SerializeField] protected GameObject _successImage;

    [SerializeField] protected GameObject _perfectImage;

    [SerializeField] protected GameObject _perfectLaurs;

    [SerializeField] protected GameObject _perfectTile;

    [SerializeField] protected Image _stageTile;

    [SerializeField] protected GameObject _footer;

    [SerializeField] protected NextStageButton _nextStageButton;

    [SerializeField] protected OpenPanelButton _retryScript;

    [SerializeField] protected float _showDelay;

    [SerializeField] protected TextMeshProUGUI _stageLabel;

    [SerializeField] protected float _perfectTweenDelay;

    [SerializeField] protected GameObject _continue;

    [SerializeField] protected RectTransform _fadeGroup;

    [SerializeField] protected float _adDelay;

    [SerializeField] protected string _adPlacement;

    [SerializeField] protected FadeParticles _perfectParticlesFade;

    [SerializeField] protected GameObject _perfectMultIndicator;

    [SerializeField] protected AudioClip _successClip;

    [SerializeField] protected AudioClip _perfectClip;
    protected CanvasGroup _continueGroup;

    protected Sequence _perfectSequence;

    private List<Tween> _moveIn;

    private List<Tween> _moveOut;

    private SoundPlayer _player;

    public override void Initialize(PanelManager manager) {
      base.Initialize(manager);
      if(_adPlacement != null && _adPlacement.Length == 0) {
        _adPlacement = null;
      }
      // The subscription is removed again in OnDestroy.
      CampaignMode.StageCompleted += HandleStageCompleted;
      _continueGroup = _continue.GetComponentInChildren<CanvasGroup>();
      _player = GetComponent<SoundPlayer>();
    }

    private void OnDestroy() {
      CampaignMode.StageCompleted -= HandleStageCompleted;
    }

    private void Start() {
      // The badge tweens are found by their DOTween ids. Each move-in tween is jumped to time 1 so
      // that ContinueClick can later restart it from the start.
      _moveIn = DOTween.TweensById("StageSucces.badge.moveIn");
      _moveOut = DOTween.TweensById("StageSucces.badge.moveOut");
      foreach(var t in _moveIn) {
        t.Goto(1);
      }
    }

    private void HandleStageCompleted(StageCompletedParams parms) { 
      _footer.SetActive(false);
      _continue.SetActive(false);
      _stageTile.color = Color.white;
      AlertsCamera.SetEnabled(true);
      Timer.InvokeDelayed(_showDelay, () => {
        Open();
        Timer.InvokeDelayed(0.3f, () => {
          _player.PlayClip(_successClip, true);
        });
        _successImage.SetActive(!parms.isPerfect);
        _stageLabel.text = parms.stage.stageNumber.ToString();
        // This assignment disables the retry script, and the negation of its false result enables
        // the next-stage button.
        _nextStageButton.enabled = !(_retryScript.enabled = false);
        _perfectImage.SetActive(parms.isPerfect);
        _perfectLaurs.SetActive(parms.isPerfect);
        _perfectTile.SetActive(parms.isPerfect);
        _perfectMultIndicator.SetActive(parms.isPerfect);
        if(parms.isPerfect) {
          // For a perfect result, timings are measured from the panel opening. The footer logic
          // runs at _perfectTweenDelay, the perfect clip plays 0.1 s later, and the tile fade
          // starts 0.3 s after the footer and lasts 0.2 s. With a delay of 1, that gives 1.0, 1.1
          // and 1.3 to 1.5 s.
          _stageTile.DOFade(0, 0.2f).SetDelay(_perfectTweenDelay + 0.3f);
          Timer.InvokeDelayed(_perfectTweenDelay, ShowFooter);
          Timer.InvokeDelayed(_perfectTweenDelay + 0.1f, () => {
            _player.PlayClip(_perfectClip, true);
          });
        } else {
          ShowFooter();
        }
      });
    }

    public override void OnClose() {
      base.OnClose();
      AlertsCamera.SetEnabled(false);
      _perfectParticlesFade.FadeOut();
    }

    protected void ShowFooter() {
      // The footer appears only once AlertManager reports no pending alerts. Until then, Continue
      // lets the player go through the alerts first.
      if(AlertManager.Instance.IsEmpty) {
        if(AdController.Instance.IsInterstitialAdReady(_adPlacement)) {
          ShowAd(() => {
            _footer.SetActive(true);
          });
        } else {
          _footer.SetActive(true);
        }
      } else {
        // An earlier Continue faded the group out.
        _continueGroup.alpha = 1f;
        _continue.SetActive(true);
      }
    }

    protected void ShowAd(System.Action callback) {
      // A negative _adDelay shows the ad at once. In both branches the callback runs 0.3 s after
      // the ad is requested.
      if(_adDelay >= 0) {
        Timer.InvokeDelayed(_adDelay, () => {
          AdController.Instance.ShowInterstitial(_adPlacement, false);
        });
        if(callback != null) {
          Timer.InvokeDelayed(_adDelay + 0.3f, callback, true);
        }
      } else {
        AdController.Instance.ShowInterstitial(_adPlacement, false);
        if(callback != null) {
          Timer.InvokeDelayed(0.3f, callback, true);
        }
      }
    }

    public void ContinueClick() {
      // Continue hides, its group fades over 0.3 s, and 0.2 s later every queued alert is shown.
      // When the alerts finish, the badge moves back in and ShowFooter decides again.
      foreach(var t in _moveOut) {
        t.Restart();
      }
      _continue.SetActive(false);
      _continueGroup.DOFade(0, 0.3f).OnComplete(() => {
        Timer.InvokeDelayed(0.2f, () => { 
          AlertManager.Instance.ShowAll(() => {
            foreach(var t in _moveIn) {
              t.Restart();
            }
            ShowFooter();
          });
        });
      });
    }

    /// <summary>
    /// An editor context-menu entry that feeds a hand-built perfect result for the current stage
    /// into the same completion handler.
    /// </summary>
    [ContextMenu("Test Show")]
    private void TestShow() {
      StageCompletedParams parms;
      parms = new StageCompletedParams();
      parms.stage = CampaignMode.CurrentScript;
      parms.isFirstCompletition = true;
      parms.isFirstPerfect = false;
      parms.isPerfect = true;
      parms.perfectRatio = 0.95f;
      HandleStageCompleted(parms);
    }
  }
}
