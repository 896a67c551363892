/*
 * Holds serializable per-trick counters and derives overall percentages from them. Init adds an
 * entry for each defined trick, GetTrickStats finds or creates an entry, and GetTotalStats sums
 * all entries before computing the ratios.
 */
using System;
using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex {

	[Serializable]
	public class StatsData {

		[Serializable]
		public class TrickEntry {
			public string trickId;
			public int tricksMade;
			public int failCount;
			public int perfectCount;
			public int pointsScored;
		}


		[SerializeField]
		protected List<TrickEntry> _trickStats;


		public StatsData ()
		{
			_trickStats = new List<TrickEntry>();
		}

		public void Init ()
		{
			foreach (TrickDefinition def in Manager<TrickManager>.Instance.TrickDefinitions) {
				//Ensure every existing trick has an entry
				if (_trickStats.Exists((TrickEntry entry) => entry.trickId == def.Id) == false) {
					_trickStats.Add(new TrickEntry() {
						trickId = def.Id
					});
				}
			}
		}

		public TrickEntry GetTrickStats (string trickId)
		{
			TrickEntry result = null;
			for (int i = 0; i < _trickStats.Count; i++) {
				if (_trickStats[i].trickId == trickId) {
					result = _trickStats[i];
					break;
				}
			}
			// An id with no entry gets a fresh zeroed entry that is stored, so callers can
			// increment the returned object directly.
			if (result == null) {
				result = new TrickEntry();
				result.trickId = trickId;
				_trickStats.Add (result);
			}
			return result;
		}

		public void GetTotalStats(out int totalAccuracy, out int totalPerfectRatio)
		{
			totalAccuracy = 0;
			totalPerfectRatio = 0;

			int tricksMade = 0;
			int fails = 0;
			int perfects = 0;

			// Raw counts are summed before any ratio is taken, so tricks attempted more often
			// weigh more in the totals.
			foreach (TrickEntry entry in _trickStats) {
				tricksMade += entry.tricksMade;
				fails += entry.failCount;
				perfects += entry.perfectCount;
			}

			totalAccuracy = CalculateAccuracy (tricksMade, fails);
			totalPerfectRatio = CalculatePerfectRatio (tricksMade, perfects);
		}

		public static int CalculateAccuracy(int tricksMade,  int failCount)
		{
			// Gives successes over attempts as a percentage. For example, 8 made and 2 failed
			// gives 8/10*100 = 80. When no tricks were made the result is 0, even if there were
			// fails.
			return Mathf.RoundToInt(tricksMade == 0 ? 0 : (float)tricksMade / (float)(tricksMade + failCount) * 100);
		}

		public static int CalculatePerfectRatio(int tricksMade, int perfectCount)
		{
			// Example: 3 perfects out of 12 tricks made gives 25. The zero check avoids dividing
			// by zero.
			return Mathf.RoundToInt(tricksMade == 0 ? 0 : (float)perfectCount / (float)(tricksMade) * 100);
		}
	}
}
