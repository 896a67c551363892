/*
 * Shows a string-driven splash whose button stays disabled for a short lock time after Init. Once
 * the caller's callback has run, the splash returns itself to the pool only after a further delay.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;
using Timer = Zalvevex.Common.Timer;

namespace Zalvevex
{
	public class AwardsPackAnimation : SplashAnimationString
	{
		[SerializeField]
		protected float _destroyDelay;
		
		[SerializeField]
		protected Button _button;

		[SerializeField]
		protected float _buttonLockTime = 0.5f; 
		
		public override void Init(string data)
		{
			base.Init(data);

			// The button is locked on every Init, and the timer unlocks it _buttonLockTime seconds
			// later (0.5 by default).
			_button.interactable = false;
			Timer.InvokeDelayed(_buttonLockTime, () => _button.interactable = true);
		}
		
		protected override void Finished()
		{
			if (_callback != null)
			{
				_callback();
			}
			
			// Unlike the base Finished, release to the pool waits _destroyDelay seconds, so the
			// object stays on screen after the callback has run.
			Timer.InvokeDelayed(_destroyDelay, () => ObjectPoolManager.DestroyPooled(gameObjectCached));
		}
	}
}
