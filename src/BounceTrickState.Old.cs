/*
 * Counts bounces down instead of timing taps. Init resets the counters and caps the count at the
 * manager's maxBounces. Each finished modifier takes one off, and Transition reports true once
 * none remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalvevex
{
	public class BounceTrickState : TrickState
	{
		private Queue<AnimationCurve> _bounceCurves;

		private int _bouncesRemain;
		private int _currentBounce;
		private AnimationCurve _currentBounceCurve;

		public BounceTrickState(TrickParameters parameters, BounceTrick def)
			: base(parameters, def)
		{

		}

		protected BounceTrick bounce
		{
			get { return Definition as BounceTrick; }
		}

		public override bool Transition()
		{
			return _bouncesRemain < 1;
		}

		public override void Init()
		{
			base.Init();

			_currentBounce = 0;

			if(_bounceCurves == null)
			{
				TrickLeanCurves bounceCurves = Definition.GetComponent<TrickLeanCurves>();
				_bounceCurves = new Queue<AnimationCurve>(bounceCurves.LeanCurves(LeanType.Bounce));
			}
			else
			{
				_bounceCurves.Clear();
			}

			// Example: a definition with 5 bounce timings and maxBounces 3 gives 3, so Transition
			// turns true after the third OnModifierFinish.
			_bouncesRemain = Mathf.Min(bounce.BounceCount, Manager.Instance.maxBounces);
		}

		protected override void PrepareLean(int leanIdx, LeanType leanType)
		{
		}

		protected override void OnModifierFinish(int leanIdx, LeanType leanType)
		{
			--_bouncesRemain;
		}

		/// <summary>
		/// Both obstacle hooks return the definition's spawnObstacles flag, whatever the lean index
		/// or type.
		/// </summary>
		protected override bool CheckSpawnObstacles(int leanIdx, LeanType leanType)
		{
			return bounce.spawnObstacles;
		}

		protected override bool GenerateObstacles(int leanIdx, LeanType leanType)
		{
			return bounce.spawnObstacles;
		}
	}
}
