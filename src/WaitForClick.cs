/*
 * Waits for a click on a Clickable, taking the one on this object if none is assigned. StartState
 * hooks the click handler. A click before start counts only when canClickEarly is set, and in that
 * case StartAnimation completes at once. Finished unhooks the handler.
 */
using UnityEngine;

namespace Zalvevex
{
	public class WaitForClick : TweenAnimation
	{
		public Clickable clickable;
		public bool canClickEarly;
		private bool _clicked;
		private bool _started;
		
		public override void StartAnimation(System.Action callback = null)
		{
			base.StartAnimation(callback);

			_started = true;
			// With no clickable, nothing could end the wait, so it completes at once.
			if (clickable == null || _clicked)
			{
				Finished();
			}
		}
		
		public override void StartState()
		{
			_clicked = false;
			_started = false;

			if (clickable == null)
			{
				clickable = GetComponent<Clickable>();
			}

			if (clickable != null)
			{
                clickable.clicked = (e) => Click();
			}
		}

		protected void Click()
		{
			if (canClickEarly || _started)
			{
				_clicked = true;
			}

			if (_started)
			{
				Finished();
			}
		}
		
		protected override void Finished(bool runCallback = true)
		{
			if (clickable != null)
				clickable.clicked = null;
			base.Finished(runCallback);
		}
	}
}
