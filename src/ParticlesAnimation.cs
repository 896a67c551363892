/*
 * Emits a burst of count particles and reports completion at once, without waiting for them to
 * fade; stopping also halts the particle system.
 */
using UnityEngine;

namespace Zalvevex
{
	class ParticlesAnimation : TweenAnimation
	{
		public ParticleSystem particles;
		public int count = 30;
		
		public override void StartState()
		{
		}
		
		public override void StartAnimation(System.Action callback = null)
		{
			base.StartAnimation(callback);
			particles.Emit(count);
			
			Finished();
		}

		public override void StopAnimation(bool runCallback = true)
		{
			base.StopAnimation (runCallback);
			particles.Stop ();
		}
	}
}
