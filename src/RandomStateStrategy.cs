/*
 * Picks the next trick with its side and speed, either one step at a time through Evaluate or as a
 * whole list through Generate. An idle trick leads to its firstTrick. Any other trick repeats
 * unless a roll passes its TransitionChance, and then a picker that can be replaced chooses among
 * valid transitions. GetTrick fixes the side and rolls a speed, and the speed step can also be
 * replaced through a static delegate. Candidates are gathered into a list cached on the singleton
 * instance and reused between picks.
 */
using UnityEngine;
using Zalvevex.Common;
using System;
using System.Collections.Generic;

namespace Zalvevex
{
	public class RandomStateStrategy : Manager<RandomStateStrategy>, NextStateStrategy
	{
		public delegate TrickParameters PickTrickDelegate(TrickDefinition fromDef, TrickParameters fromParams);

		[System.Serializable]
		public struct SpeedWeight
		{
			public int startPoints;
			public int endPoints;
			public int dstWeight;
		}

		public delegate TrickSpeed TrickSpeedGenerator(TrickDefinition def);

		[SerializeField]
		protected SpeedWeight _mediumWeight;

		[SerializeField]
		protected SpeedWeight _fastWeight;

		[SerializeField]
		protected int _slowWeight;

		private List<TrickDefinition> _trickCache = null;

		private static PickTrickDelegate _pickTrick = null;

		private static TrickSpeedGenerator _speedGenerator = null;

		public TrickParameters Evaluate(TrickState fromState)
		{
			return Evaluate(fromState.Definition, fromState.Parameters);
		}

		public static void SetSpeedGenerator(TrickSpeedGenerator generator)
		{
			_speedGenerator = generator;
		}

		public static void SetPickTrick(PickTrickDelegate pickTrick)
		{
			_pickTrick = pickTrick;
		}

		public static List<TrickParameters> Generate(int numberTricks)
		{
			var output = new List<TrickParameters>(numberTricks);
			var trickDef = TrickManager.Instance.startState.firstTrick;
			var trickParams = new TrickParameters()
			{
				trickHash = trickDef.IdHash,
				side = TrickSide.Left,
				speed = TrickSpeed.Slow
			};
			// The seed parameters serve only as the trick being left; the first entry's side and
			// speed come from GetTrick, starting from Left.
			output.Add(GetTrick(trickDef, trickParams, trickDef));

			for(int i = 1; i < numberTricks; i++)
			{
				var next = Evaluate(trickDef, trickParams);
				trickDef = next.Definition;
				trickParams = next;
				output.Add(next);
			}

			return output;
		}

		private static TrickParameters Evaluate(TrickDefinition fromDef, TrickParameters fromParams)
		{
			// The cache is sized once to the full definition list, so ValidateTricks can overwrite
			// it from index 0 without growing it.
			if(Manager<RandomStateStrategy>.Instance._trickCache == null)
			{
				Manager<RandomStateStrategy>.Instance._trickCache = new List<TrickDefinition>(TrickManager.Instance.TrickDefinitions);
			}

			TrickManager tm = TrickManager.Instance;

			if(fromDef is IdleTrick)
			{
				return GetTrick(fromDef, fromParams, (fromDef as IdleTrick).firstTrick);
			}
			else if(!(fromDef is IdleTrick) && UnityEngine.Random.value > fromDef.TransitionChance)
			{
				return GetTrick(fromDef, fromParams, fromDef);
			}
			else
			{
				PickTrickDelegate pickTrickDelegate = _pickTrick != null ? _pickTrick : new PickTrickDelegate(PickTrick);
				return pickTrickDelegate(fromDef, fromParams);
			}
		}

		private static int ValidateTricks(TrickDefinition fromTrick, bool sameGroup)
		{
			var tm = TrickManager.Instance;
			int ctr = 0;
			for(int i = 0; i < tm.TrickDefinitions.Count; i++)
			{
				var next = tm.TrickDefinitions[i];
				if(next == fromTrick)
				{
					continue;
				}

				// Keeps a trick only when its group match with fromTrick equals sameGroup, so one
				// call collects either the same group or only other groups.
				if((TrickGroupUtil.GetTrickGroup(next) == TrickGroupUtil.GetTrickGroup(fromTrick)) != sameGroup)
				{
					continue;
				}

				if(tm.IsTransitionValid(fromTrick, next))
				{
					// Valid tricks are packed at the front of the cache; entries past the returned
					// count are left over from earlier calls and are not read.
					Manager<RandomStateStrategy>.Instance._trickCache[ctr++] = next;
				}
			}
			return ctr;
		}

		private static TrickParameters PickTrick(TrickDefinition fromDef, TrickParameters fromParams)
		{
			// The same group is tried first 70% of the time. If that gives no candidate, the other
			// set is tried, and with none at all the trick repeats.
			bool sameGroup = UnityEngine.Random.value < 0.7f;
			int ctr = ValidateTricks(fromDef, sameGroup);

			if(ctr == 0)
			{
				ctr = ValidateTricks(fromDef, !sameGroup);
			}

			if(ctr == 0)
			{
				return GetTrick(fromDef, fromParams, fromDef);
			}

			return GetTrick(fromDef, fromParams,
				Manager<RandomStateStrategy>.Instance._trickCache[UnityEngine.Random.Range(0, ctr)]);
		}

		public static TrickParameters GetTrick(TrickDefinition fromDef,
			TrickParameters fromParams, TrickDefinition toTrick)
		{
			TrickSide new_side = TrickSide.Center;
			TrickState ts = TrickManager.CurrentState;
			// A side trick that may not switch on entry keeps the side when coming from another
			// side trick; tricks that are not left-or-right stay Center.
			if(toTrick.IsLeftOrRight && !toTrick.CanSwitchSideOnEnter && fromDef.IsLeftOrRight)
			{
				// default do not switch side when returning to same group
				new_side = fromParams.side; 
			}
			else if(toTrick.IsLeftOrRight)
			{
				if(fromParams.side != TrickSide.Center)
				{
					if(UnityEngine.Random.value < fromDef.SideSwitchChance)
					{
						new_side = fromParams.side.Mirrored();
					}
					else
					{
						new_side = fromParams.side;
					}
				}
				else
				{
					new_side = UnityEngine.Random.value < 0.5f ? TrickSide.Left : TrickSide.Right;
				}
			}

			return new TrickParameters()
			{
				trickHash = toTrick.IdHash,
				side = new_side,
				speed = _speedGenerator != null ? _speedGenerator(toTrick) : ScoreBasedSpeed(toTrick)
			};
		}

		/// <summary>
		/// Worked numbers: with _slowWeight 10, medium weight 6 and fast weight 4 reached, roll in
		/// [0,20). Rolls 0-9 give Slow, 10-15 Medium, 16-19 Fast. Early in a round both shares are
		/// 0, so only Slow comes out.
		/// </summary>
		private static TrickSpeed ScoreBasedSpeed(TrickDefinition def)
		{
			// Each share grows linearly from 0 at startPoints to dstWeight at endPoints of tricks
			// done, clamped by InverseLerp and truncated to an int; for example, start 10, end 30
			// and dstWeight 6 give 3 at 20 tricks done.
			int mediumShare = (int)Mathf.Lerp(0, (float)Manager<RandomStateStrategy>.Instance._mediumWeight.dstWeight,
				Mathf.InverseLerp(Manager<RandomStateStrategy>.Instance._mediumWeight.startPoints, Manager<RandomStateStrategy>.Instance._mediumWeight.endPoints,
					(int)RoundManager.TrickStatesDone));

			int fastShare = (int)Mathf.Lerp(0, (float)Manager<RandomStateStrategy>.Instance._fastWeight.dstWeight,
				Mathf.InverseLerp(Manager<RandomStateStrategy>.Instance._fastWeight.startPoints, Manager<RandomStateStrategy>.Instance._fastWeight.endPoints,
					(int)RoundManager.TrickStatesDone));

			int roll = UnityEngine.Random.Range(0, Manager<RandomStateStrategy>.Instance._slowWeight + mediumShare + fastShare);
			if(roll < Manager<RandomStateStrategy>.Instance._slowWeight)
				return TrickSpeed.Slow;
			if(roll < Manager<RandomStateStrategy>.Instance._slowWeight + mediumShare)
				return TrickSpeed.Medium;
			return TrickSpeed.Fast;
		}
	}
}
