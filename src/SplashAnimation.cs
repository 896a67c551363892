/*
 * Pooled one-shot splashes. CreateAndStart takes a pooled instance of the prefab, Init binds it to
 * the TweenAnimation on the same object and resets that animation to its start state, and
 * StartAnimation runs it. When the tween animation reports completion, the caller's callback runs
 * and the object returns to the pool. The string variant also writes its data into an optional
 * label.
 */
using System;
using UnityEngine;
using TMPro;
using Zalvevex.Common;
using Timer = Zalvevex.Common.Timer;

namespace Zalvevex
{
	public class SplashAnimation<TData> : Base
	{
		protected Action _callback;
		protected TweenAnimation _animation;

		public static T CreateAndStart<T>(T prefab, TData data, Action callback = null) where T: SplashAnimation<TData>
		{
			var animation = ObjectPoolManager.CreatePooled(prefab.gameObjectCached).GetComponent<T>();
			animation.Init (data);
			animation.StartAnimation (callback);

			return animation;
		}
		
		public virtual void Init(TData data)
		{
			// Needs a TweenAnimation on the same GameObject, and Init must run before
			// StartAnimation.
			_animation = GetComponent<TweenAnimation>();
			_animation.StartState();
		}
		
		public virtual void Finish()
		{
			Finished();
		}
		
		public virtual void StartAnimation(Action callback = null)
		{
			_callback = callback;
			// Passing Finish instead of the caller's callback lets Finished release the object to
			// the pool after that callback has run.
			_animation.StartAnimation(Finish);
		}
		
		protected virtual void Finished()
		{
			if (_callback != null)
			{
				_callback();
			}
			
			ObjectPoolManager.DestroyPooled(gameObjectCached);
		}
	}

	public class SplashAnimationString : SplashAnimation<string>
	{
		public TextMeshProUGUI descriptionLabel;
		
		public override void Init(string data)
		{
			base.Init(data);
			if (descriptionLabel != null)
			{
				descriptionLabel.text = data.ToString();
			}
		}
	}
}
