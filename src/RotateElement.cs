/*
 * Tweens an element's rotation between two Euler angles over duration with an ease. Completion is
 * reported through the tween's kill hook, and Finished clears that hook before killing the tween
 * so completion is reported only once.
 */
using UnityEngine;
using DG.Tweening;

namespace Zalvevex
{
	class RotateElement : TweenAnimation
	{
		public GameObject element;
		public float duration = 1.5f;
		public Ease ease = Ease.Linear;
		public Vector3 start = Vector3.zero;
		public Vector3 end = Vector3.zero;
		protected Tweener _tweener;
		
		public override void StartState()
		{
			// Also runs on StartState, so the element sits at its start angle before the tween
			// plays.
			element.transform.rotation = Quaternion.Euler(start);
		}
		
		public override void StartAnimation(System.Action callback = null)
		{
			base.StartAnimation(callback);
			
			if (element == null)
			{
				Finished(true);
				return;
			}
			
			StartState();
			// RotateMode.Fast takes the shortest route; for example, going from 0 to 270 degrees
			// turns 90 degrees the other way.
			_tweener = element.transform.DORotate(end, duration, RotateMode.Fast)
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
				_tweener.OnKill(null);
				_tweener.Kill();
				_tweener = null;
			}
			
			base.Finished(runCallback);
		}
	}
}
