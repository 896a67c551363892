/*
 * Shows campaign talking-head messages when the campaign gameplay screen opens, queued on that
 * screen's opened chain, and one second after a stage fails. ShowMessages picks one case: the
 * one-time endless-mode tip, nothing for a completed stage, or the stage's configured start alert.
 * The alert lines are shown one after another through the recursive ShowMessage. Each branch
 * either calls the close callback or hands it on, so the chain can continue once the messages are
 * done.
 */
using System.Collections.Generic;
using UnityEngine;
using Zalvevex.Common;
using Zalvevex.Common.GUI;

namespace Zalvevex.GUI
{
	public class TalkingHeadCampaign : MonoBehaviour
	{
		private const string stagePrefix = "talking_head.stage_start_";
		/// <summary>
		/// Persistent flag recording that the endless-mode tip was shown, so it appears only once
		/// across sessions.
		/// </summary>
		private const string endlessModeSaveKey = "talking_head.endlessmode_tip";

		[SerializeField]
		protected float _displayDelay = 2f;
		
		[SerializeField]
		protected float _cameraTransitionDelay;
		
		[SerializeField]
		protected int _tutoralEndStage = 15;
		
		[SerializeField]
		protected int _enldessMinLevel = 3;

		[SerializeField]
		protected List<StageAlert> _stageStartAlerts;

		/// <summary>
		/// Codes already shown during this component's lifetime; ShowMessage skips a code found
		/// here instead of showing it again, for example when a failed stage is retried.
		/// </summary>
		private List<string> _displayedMessages;
		
		void Awake()
		{
			_displayedMessages = new List<string>();

			// Both are static events, so these handlers run for every gameplay panel opening and
			// every stage failure.
			GamePlayPanel.GameplayOpened += HandlePanelOpened;
			CampaignMode.StageFailed += HandleStageFailed;
		}

        void HandleStageFailed()
        {
            // A failure has no chain waiting on it, so no close callback is passed.
            Timer.InvokeDelayed(1f, () => ShowMessages(CampaignMode.CurrentScript,null));
        }
		
		void HandlePanelOpened(Panel panel)
		{
		    // Only the campaign gameplay screen queues messages; other panels are ignored.
		    var gamePanel = panel as CampaignGameplayScreen;
            if (gamePanel != null)
            {
                // The queued event receives a callback, and ShowMessages calls it when its
                // messages are finished, after the _displayDelay wait.
                gamePanel.OpenedQueue.Push(new EventChainQueue.ChainedEvent((callback) =>
                Timer.InvokeDelayed(_displayDelay, () => ShowMessages(CampaignMode.CurrentScript, callback))));
            }
            	
		}

		void ShowMessages(StageScript stage, System.Action closeCallback)
		{
			// show messages for the gameplay start
            if (GameModeManager.CurrentMode != CampaignMode.Instance)
            {
                // The mode may have changed during the delay; the callback still runs, so a
                // waiting chain is released.
                if (closeCallback != null)
                    closeCallback();
                return;
            }

            // The endless tip takes precedence and shows only once, for stages past
            // _tutoralEndStage and at a player level of at least _enldessMinLevel. With the
            // defaults, stage 16 at level 3 qualifies, while stage 15 does not.
            if (!PersistentStorage.GetBool(endlessModeSaveKey) && stage.stageNumber > _tutoralEndStage && ExperienceManager.Level >= _enldessMinLevel)
            {
                TalkingHeadManager.Show(new List<string> { "talking_head.endless_tip_1", "talking_head.endless_tip_2", }, () =>
                {
                    // The flag is saved only when the tip is closed, not when it is opened.
                    PersistentStorage.SetBool(endlessModeSaveKey, true);
                    if (closeCallback != null)
                        closeCallback();
                }, FadeDelay, true);
            }
			else if (CampaignMode.Stages.IsCompleted(stage.stageNumber))
			{
				// A completed stage shows no start alert.
				if (closeCallback != null)
					closeCallback();
			}
			else
			{
                // Only the first alert configured for a stage number is used.
                int alertIndex =  _stageStartAlerts.FindIndex(s => s.stageNumber == stage.stageNumber);

                if (alertIndex >= 0)              
                {
                    ShowMessage(stage.stageNumber, 1, _stageStartAlerts[alertIndex], closeCallback, FadeDelay);
                }
                else if (closeCallback != null)
                {
                    closeCallback();
                    closeCallback = null;
                }                              
			}
		}

		/// <summary>
		/// Delays showing while the in-game camera is in transition, and shows at once otherwise.
		/// </summary>
		float FadeDelay {
			get {
				InGameCamera state = Manager<CameraStateMachine>.Instance.CurrentState as InGameCamera;
				return state != null && state.IsInTransition ? _cameraTransitionDelay : 0f;
			}
		}

		[System.Serializable]
		public struct StageAlert
		{
			public int stageNumber;
			/// <summary>
			/// Lines are numbered from 1; zero or less means the alert shows nothing and the
			/// callback runs immediately.
			/// </summary>
			public int numberOfLines;
		}

		void ShowMessage(int stageNum, int messageNum, StageAlert conf, System.Action callback, float fadeDelay = 0f)
		{
            if (messageNum <= conf.numberOfLines)
			{
				string localizationCode = stagePrefix + stageNum + "_" + messageNum;
                if (_displayedMessages.Contains(localizationCode))
                {
                    // This recursive call and the one below pass no fade delay, so only the first
                    // line waits for the camera.
                    ShowMessage(stageNum, messageNum + 1, conf, callback);
                    return;
                }

				TalkingHeadManager.Show(localizationCode, () =>
					{
						ShowMessage(stageNum, messageNum + 1, conf, callback);
					}, fadeDelay, true);
                _displayedMessages.Add(localizationCode);
			}
			else if (callback != null)
			{
				callback();
			}
		}
	}
}
