/*
 * Holds bounce data set in the Unity inspector: a list of bounce timings whose length is the
 * bounce count, and a list of bounce numbers on which the expected hand is flipped. CreateState
 * passes this definition to a new BounceTrickState, which reads both lists while the trick runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Zalvevex
{
	public class BounceTrick : TrickDefinition
	{
		[SerializeField]
		private List<float> _bounceTimings;

		[SerializeField]
		private List<int> _mirroredBounces; //bounce numbers (which bounce in a trick is mirrored)

		private List<TrickVariant> _bounceVariants;

		protected override void Start()
		{
			base.Start();

			if(BounceVariants.Count < 1)
			{
			}
		}

		public override TrickState CreateState(TrickParameters parameters)
		{
			return new BounceTrickState(parameters, this);
		}

		public override int BounceCount
		{
			get { return _bounceTimings.Count; }
		}

		public List<float> BounceTimings
		{
			get { return _bounceTimings; }
			set { _bounceTimings = value; }
		}

		/// <summary>
		/// Bounce numbers count from zero in BounceTrickState, so an entry of 1 flips the second
		/// bounce.
		/// </summary>
		public bool IsBounceMirrored(int bounceNum)
		{
			return _mirroredBounces.Contains(bounceNum);
		}
	}
}
