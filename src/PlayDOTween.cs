/*
 * Plays every tween registered under _doTweenId and the tween of each listed DOTween animation
 * component, then completes at once without waiting for them to end. Either source may be left
 * empty.
 */
using UnityEngine;
using DG.Tweening;

namespace Zalvevex
{
	public class PlayDOTween : TweenAnimation
	{
		[SerializeField]
		protected string _doTweenId;

		[SerializeField]
		protected DOTweenAnimation[] _doTweenAnimations;


		public override void StartState ()
		{
		}

		public override void StartAnimation(System.Action callback = null)
		{
			base.StartAnimation(callback);

			if (!string.IsNullOrEmpty(_doTweenId))
			{
				var tweens = DOTween.TweensById(_doTweenId);
				if (tweens != null)
				{
					foreach (var tween in tweens)
					{
						tween.Play();
					}
				}
			}

			if (_doTweenAnimations != null)
			{
				for (int i = 0; i < _doTweenAnimations.Length; i++) 
				{
					_doTweenAnimations[i].tween.Play();
				}
			}
            
			Finished();
		}
	}
}
