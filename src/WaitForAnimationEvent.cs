/*
 * Completes when TriggerEvent is called, ignoring a call made in the same frame the wait began.
 */
using UnityEngine;

namespace Zalvevex
{
	public class WaitForAnimationEvent : TweenAnimation
	{
		private int _startFrame;
		
		public override void StartState()
		{
		}

		public override void StartAnimation(System.Action callback = null)
		{
			base.StartAnimation(callback);
			_startFrame = Time.frameCount;
		}
		
		public void TriggerEvent()
		{
			// For example, a trigger fired in the same frame StartAnimation ran is discarded, and
			// the wait continues.
			if (Time.frameCount > _startFrame)
				Finished();
		}
	}
}
