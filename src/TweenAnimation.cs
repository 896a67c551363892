/*
 * Base for animation steps. StartAnimation stores a completion callback, and Finished runs it at
 * most once, clearing it so later calls do nothing. StopAnimation ends a step early and can skip
 * the callback.
 */
using System;
using Zalvevex.Common;

namespace Zalvevex
{
	public abstract class TweenAnimation : Base
	{
		protected Action _callback;

		public abstract void StartState();

		public virtual void StartAnimation(Action callback = null)
		{
			_callback = callback;
		}

		public virtual void StopAnimation(bool runCallback = true)
		{
			Finished(runCallback);
		}

		protected virtual void Finished(bool runCallback = true)
		{
			if (_callback != null)
			{
				if (runCallback)
				{
					_callback();
				}
				_callback = null;
			}
		}
	}
}
