/*
 * Runs child animations in order as a single step, with _actualAnimation indexing the running
 * child. Without a clickable, each child's completion starts the next one. With a clickable, taps
 * advance through every child but the last, and the last child's completion or a tap ends the
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zalvevex
{
	class TweenAnimationsList : TweenAnimation
	{
		public List<TweenAnimation> animations;

		[Tooltip("Use if you want user to click between animations. Leave it empty otherwise.")]
		public Clickable clickable;
		
		public AudioClip sound;
		public float volume = 1f;
		
		protected int _actualAnimation;
		
		public override void StartState()
		{
			// Resets in reverse, so if children touch the same object, the first child's start
			// state is applied last.
			for (var i = animations.Count - 1; i >= 0; i--)
			{
				animations[i].StartState();
			}
		}

		public override void StartAnimation(System.Action callback = null)
		{
			base.StartAnimation(callback);

			UISound.Player.PlayClip(sound, volume);
			
			// An empty list completes right after the sound.
			if (animations.Count == 0)
			{
				Finished();
				return;
			}
			
			if (clickable != null)
			{
                // Replaces any handler already assigned to the clickable.
                clickable.clicked = (PointerEventData e) => NextAnimation();
			}
			
			_actualAnimation = 0;
			StartActualAnimation();
		}
		
		public override void StopAnimation(bool runCallback = true)
		{
			// The current step is stopped without its callback, and a tap no longer advances it, so
			// nothing advances the list while the list stops.
			if (clickable != null)
				clickable.clicked = null;
			StopActualAnimation(false);
			base.StopAnimation(runCallback);
		}
		
		protected void StopActualAnimation(bool runCallback = true)
		{
			// The range check also covers the index past the end once the list has finished.
			if (_actualAnimation >= 0 && _actualAnimation < animations.Count)
			{
				animations[_actualAnimation].StopAnimation(runCallback);
			}
		}
		
		void StartActualAnimation()
		{
			// With a clickable, the children before the last get no callback, so only taps move
			// them on; the last child, and every child when there is no clickable, advances on its
			// own completion.
			if (clickable != null && _actualAnimation != animations.Count - 1)
			{
				animations[_actualAnimation].StartAnimation();
			}
			else
			{
				animations[_actualAnimation].StartAnimation(NextAnimation);
			}
		}
		
		protected void NextAnimation()
		{
			// Stopping without the callback keeps the ending child from calling NextAnimation a
			// second time.
			StopActualAnimation(false);
			
			_actualAnimation++;
			if (_actualAnimation < animations.Count)
			{
				StartActualAnimation();
			}
			else
			{
				Finished();
			}
		}
	}
}
