/*
 * A gameplay panel that opens whenever a campaign stage starts. It shows the back button and
 * re-enables input only after its open queue reaches them.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;

using DG.Tweening;

using UnityEngine;

namespace Zalvevex.GUI
{
	public class CampaignGameplayScreen : GamePlayPanel
	{
		[SerializeField] protected CanvasGroup _backButton;

		private Tween _buttonTweenIn;

		public override void Initialize( PanelManager manager )
		{
			base.Initialize( manager );
			_backButton.alpha = 0;
			_backButton.interactable = false;
			_backButton.blocksRaycasts = false;
			// The fade is built once, paused and not auto-killed, so every opening can restart the
			// same tween.
			_buttonTweenIn = _backButton.DOFade( 1f, 0.3f ).SetAutoKill( false ).Pause();
			CampaignMode.StageStarted += OnStageStart;
		}

		private void OnStageStart( StageScript script )
		{
			Open();
		}

		private void OnDestroy()
		{
			CampaignMode.StageStarted -= OnStageStart;
		}

		public override void OnOpen()
		{
			_backButton.alpha = 0;
			_backButton.interactable = false;
			// Input stays off until the queued callback runs. That callback must call completed so
			// the queue can move on.
			KickerinhoInput.IsActive = false;
			OpenedQueue.Enqueue( ( completed ) =>
			{
				_buttonTweenIn.Restart( true );
				_backButton.interactable = true;
				_backButton.blocksRaycasts = true;
				KickerinhoInput.IsActive = true;
				completed();
			} );
			base.OnOpen();
		}
	}
}
