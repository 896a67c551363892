/*
 * Result popup for endless rounds. On every round finish it records whether the high score
 * changed; in EndlessMode it opens after _startDelay, either directly or after the alert panel has
 * shown queued alerts. Opening plays sounds, shows the score, requests match results behind a
 * loading indicator, and, if an interstitial is ready, hides the continue button around showing
 * it.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Timer = Zalvevex.Common.Timer;

namespace Zalvevex.GUI
{
	/// <summary>
	/// Extended version of popup for Free mode.
	/// </summary>
	public class FreeModeResultPanel : BlurredPanel
	{
		[SerializeField] protected float _startDelay;
		[SerializeField] protected TextMeshProUGUI _score;
		[SerializeField] protected MatchTeamScores _matchView;
		[SerializeField] protected GameObject _highScoreLabel;
		[SerializeField] protected LoadingIndicator _indicator;
		[SerializeField] protected GameObject _continueButton;
		[SerializeField] protected float _adDelay = 1f;
		[SerializeField] protected string _adPlacement = "GameOver";
		[SerializeField] protected Panel _alertPanel;

		[SerializeField] protected AudioClip _bestScoreClip;
		[SerializeField] protected float _bestScoreVolume;
		[SerializeField] protected AudioClip _regularClip;
		[SerializeField] protected float _regularClipVolume;

		private bool highscoreChanged;

		public override void Initialize(PanelManager manager)
		{
			base.Initialize(manager);
			RoundManager.Finished.Add(HandleRoundFinished);
		}

		private void HandleRoundFinished()
		{
			// Evaluated on each finish, whatever the mode, and kept for CheckHighscore when the
			// panel opens.
			highscoreChanged = Manager<UserManager>.Instance.UpdateHighscore();

			if (GameModeManager.CurrentMode is EndlessMode)
				OpenDelayed();
		}

		private void OpenDelayed()
		{
			Timer.InvokeDelayed(_startDelay, RoundFinished);
		}

		public override void OnClose()
		{
			base.OnClose();
		}

		public override void OnOpen()
		{
			// Runs before base.OnOpen and reads the flag stored by HandleRoundFinished.
			CheckHighscore();
			base.OnOpen();
			SetScoreLabel();
			if (UISound.Player != null)
				UISound.Player.PlayClip(_regularClip, _regularClipVolume);
			_indicator.On();
			// The indicator is switched on here and its Off is passed as the completion callback.
			Manager<MatchManager>.Instance.MatchResultsCoroutine(new SecureInt(RoundManager.Score.Value), _matchView, _indicator.Off);
			if (Manager<AdController>.Instance.IsInterstitialAdReady(_adPlacement))
			{
				// With the default _adDelay of 1, the ad is shown after one second and the
				// continue button returns after two.
				_continueButton.SetActive(false);
				Timer.InvokeDelayed(_adDelay, () =>
				{
					Manager<AdController>.Instance.ShowInterstitial(_adPlacement, false);
				});
				Timer.InvokeDelayed(_adDelay + 1, () =>
				{
					this._continueButton.SetActive(true);
				}, true);
			}	
		}

		private void RoundFinished()
		{
			// Opens only when a PanelManager exists and this panel is not already current. With
			// alerts queued, the alert panel opens and Open is passed to ShowAll as its callback.
			if (PanelManager.Current != null && PanelManager.Current.CurrentPanel != this)
			{
				if (Manager<AlertManager>.Instance.IsEmpty)
				{
					Open();
				}
				else
				{
					_alertPanel.Open();
					Manager<AlertManager>.Instance.ShowAll(Open);
				}
			}
		}

		private void CheckHighscore()
		{
			// Without a UserManager the high-score label keeps its previous state.
			if (!Manager<UserManager>.HasInstance) {
				return;
			}
			if (highscoreChanged) {
				// The best-score clip plays one second after opening, and the cached high score
				// takes the round score cast to int.
				Timer.InvokeDelayed(1, () => {
					if (UISound.Player != null)
						UISound.Player.PlayClip(_bestScoreClip, _bestScoreVolume);
				});
				_highScoreLabel.SetActive(true);
				Manager<FriendsManager>.Instance.SetHighscoreInCache((int)RoundManager.Score);
			}	
			else {
				_highScoreLabel.SetActive(false);
			}	
		}

		private void SetScoreLabel()
		{
			_score.text = RoundManager.Score.ToString();
			_score.Show();
		}

		private void AddPointsCallback(string error, CurrentMatchResult scores)
		{
			if (string.IsNullOrEmpty(error) && scores != null)
			{
				_matchView.LoadView(scores);
			}
			_indicator.Off();
		}
	}
}
