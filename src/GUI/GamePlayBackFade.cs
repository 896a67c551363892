/*
 * Fades a CanvasGroup out and blocks input when a round starts, and fades it back in with input
 * restored when an endless round finishes or a campaign stage fails. Both tweens are built once,
 * paused, with auto-kill off so they can be restarted.
 */
using DG.Tweening;
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class GamePlayBackFade : MonoBehaviour
	{
		private Tween _fadeOutTween;
		private Tween _fadeInTween;
		private CanvasGroup _canvasGroup;
		private void Awake()
		{
			RoundManager.Started.Add(RoundManager_Started);
			RoundManager.Finished.Add(RoundManager_Finished);
			CampaignMode.StageFailed += CampaignMode_StageFailed;
			_canvasGroup = GetComponent<CanvasGroup>();
			_fadeOutTween = _canvasGroup.DOFade(0, 0.3f).SetAutoKill(false).Pause();
			_fadeInTween = _canvasGroup.DOFade(1, 0.3f).SetAutoKill(false).Pause();
		}

		private void OnDestroy()
		{
			RoundManager.Started.Remove(RoundManager_Started);
			RoundManager.Finished.Remove(RoundManager_Finished);
			CampaignMode.StageFailed -= CampaignMode_StageFailed;
		}

		private void CampaignMode_StageFailed()
		{
			_fadeInTween.Restart(true);
			_canvasGroup.interactable = true;
			_canvasGroup.blocksRaycasts = true;
		}

		private void RoundManager_Finished()
		{
			// Finishes in other modes leave the group hidden; campaign failure is handled by
			// CampaignMode_StageFailed.
			if (GameModeManager.CurrentMode is EndlessMode)
			{
				_fadeInTween.Restart(true);
				_canvasGroup.interactable = true;
				_canvasGroup.blocksRaycasts = true;
			}
		}

		private void RoundManager_Started()
		{
			_fadeOutTween.Restart(true);
			_canvasGroup.interactable = false;
			_canvasGroup.blocksRaycasts = false;
		}
	}
}
