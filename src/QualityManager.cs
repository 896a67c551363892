/*
 * Picks a graphics quality level at startup from the device's CPU count and frequency, using a
 * serialized table of thresholds, then applies it to Unity's QualitySettings. Level and HasLevel
 * expose the chosen level to other code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zalvevex.Common;

namespace Zalvevex {
	public class QualityManager : Manager<QualityManager> {

		public delegate void Handler(QualityLevel newLevel);

		[System.Serializable]
		public struct Entry {
			public float cpuFrequency;
			public int cpuCount;
			public QualityLevel level;
		}

		public enum QualityLevel {
			NONE = 0,
			LOW = 1,
			MED = 2,
			HIGH = 3,
			ULTRA = 4
		}

		private const string logTag = "quality";

		public List<Entry> androidLevels;
		private QualityLevel _level;

		public static event Handler QualityChanged = delegate { };

		protected override void Initialize() {
			// Value in seconds before the screen may dim.
			Screen.sleepTimeout = 30;

			androidLevels.Sort((x, y) => x.level.CompareTo(y.level));

			// Because the list is sorted by level, the last match is the highest-level entry whose
			// CPU count and frequency the device meets; with no match, LOW is used.
			int bestLevel = androidLevels.FindLastIndex((e) => e.cpuCount <= SystemInfo.processorCount && e.cpuFrequency <= SystemInfo.processorFrequency);
			_level = bestLevel >= 0 ? androidLevels[bestLevel].level : QualityLevel.LOW;
			HandleQualityChange(Level);
		}
		private IEnumerator TargetFramerateRoutine(int target) {
			yield return new WaitForSeconds(1);
			Application.targetFrameRate = target;
		}

		public static QualityLevel Level {
			get { return Instance._level; }
		}

		public static bool HasLevel(QualityLevel level) {
			// With MED, LOW and MED give true and HIGH gives false.
			return level <= Level;
		}

		public void HandleQualityChange(QualityLevel newLevel) {
			// LOW maps to index 0 and ULTRA to 3; NONE clamps to 0.
			QualitySettings.SetQualityLevel(Mathf.Clamp((int)newLevel - 1, 0, 4));
		}

	}
}
