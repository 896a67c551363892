/*
 * Completes after delay seconds through the shared timer; StartState has nothing to reset.
 */
using System;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
	public class WaitForDelay : TweenAnimation
	{
		[SerializeField]
		protected float delay;
		
		public override void StartState()
		{
		}

		public override void StartAnimation(System.Action callback = null)
		{
			base.StartAnimation(callback);
			Timer.InvokeDelayed(delay, () => Finished());
		}
	}
}
