/*
 * Tweens an element's world position from start to end over duration, using the chosen ease. A
 * missing start or end falls back to this component's own position. The tween's kill hook reports
 * completion.
 */
using UnityEngine;
using DG.Tweening;

namespace Zalvevex
{
	class MoveElement : TweenAnimation
	{
		public GameObject element;
		public Transform start;
		public Transform end;
		public float duration = 1.5f;
		public Ease ease = Ease.Linear;
		protected Tweener _tweener;
		
		public override void StartState()
		{
			element.transform.position = 
				start == null
					? transformCached.position
					: start.position;
		}
		
		public override void StartAnimation(System.Action callback = null)
		{
			base.StartAnimation(callback);

			// Without an element, the step completes immediately.
			if (element == null)
			{
				Finished(true);
				return;
			}

			StartState();
			_tweener =
				element.transform.DOMove(end == null ? transformCached.position : end.position, duration)
					.SetEase(ease)
					.OnKill(AnimationFinished);
		}

		void AnimationFinished()
		{
			_tweener = null;
			Finished();
		}
		
		protected override void Finished(bool runCallback = true)
		{
			if (_tweener != null)
			{
				// The kill hook is cleared before Kill so AnimationFinished cannot re-enter
				// Finished and report completion twice.
				_tweener.OnKill(null);
				_tweener.Kill();
				_tweener = null;
			}

			base.Finished(runCallback);
		}
	}
}
