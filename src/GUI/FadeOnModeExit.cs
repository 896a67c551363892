using Zalvevex.Common;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.GUI
{
	/// <summary>
	/// While its mode is current, hides chosen objects and fades out when that mode exits.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class FadeOnModeExit : MonoBehaviour
	{
		public Mode mode;

		public List<GameObject> disableImmediate;

		protected CanvasGroup _canvasGroup;

		protected Camera _mainCamera;

		private bool _exitQueued;

		private void Awake()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
			_mainCamera = Camera.main;
		}

		private void OnEnable()
		{
			// Reset to fully shown each time, since an earlier exit may have left it faded and
			// blocking no input.
			_canvasGroup.alpha = 1.0f;
			_canvasGroup.blocksRaycasts = true;

			foreach(var obj in disableImmediate)
			{
				obj.SetActive(true);
			}

			// One exit step per stay in the mode, however often the object is enabled in it.
			if (_exitQueued || GameModeManager.CurrentMode == null || GameModeManager.CurrentMode != mode.ToInstance()) return;
			_exitQueued = true;

			var disableOnExit = this.disableImmediate;

			// Queued on the mode's exit chain; completed must be called or later steps of the exit
			// never run.
			GameModeManager.CurrentMode.Exiting.Enqueue(
				new EventChainQueue.ChainedEvent(
					(System.Action completed) =>
					{
						_exitQueued = false;
						// A destroyed object has nothing to fade, and its fade would never complete.
						if (this == null)
						{
							completed();
							return;
						}

						foreach (var obj in disableOnExit)
						{
							obj.SetActive(false);
						}

						_mainCamera.enabled = true;
						_canvasGroup.blocksRaycasts = false;
                        // SetUpdate(true) keeps the fade running even when the time scale is zero.
                        _canvasGroup.DOFade(0.0f, 0.3f).SetUpdate(true).OnComplete(() => completed());
					})
				);
		}
	}
}
