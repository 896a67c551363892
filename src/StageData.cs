/*
 * Serializable stage progress: a perfect-stage list and the highest completed stage, stored XORed
 * with a random per-instance key. Every read and write of that stage goes through MaxCompleted,
 * which decodes with the same key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex {
	[Serializable]
	public class StageData {
		[SerializeField]
		protected int _maxStageEncryped;

		[SerializeField]
		protected List<int> _pefectStages;

		[SerializeField]
		protected int _key;

		public StageData() {
			_pefectStages = new List<int>();
			// Key lies in 0 to Int32.MaxValue; 0 ^ key records zero completed stages.
			_key = (int)(UnityEngine.Random.value * Int32.MaxValue);
			_maxStageEncryped = 0 ^ _key;
		}

		public bool IsCompleted(int stageNum) {
			return MaxCompleted >= stageNum;
		}

		public bool IsUnlocked(int stageNum) {
			// Only stages up to one past the highest completed are unlocked.
			return MaxCompleted + 1 >= stageNum;
		}

		public bool IsPerfect(int stageNum) {
			return _pefectStages.FindIndex(i => i == stageNum) >= 0;
		}

		public int MaxUnlocked {
			get { return IsUnlocked(MaxCompleted + 1) ? MaxCompleted + 1 : MaxCompleted; }
		}

		public int MaxCompleted {
			get { return _maxStageEncryped ^ _key; }
		}

		public void SetPerfect(int stageNum) {
			// Repeat calls add duplicates; IsPerfect is unaffected.
			_pefectStages.Add(stageNum);
		}

		public void SetCompleted(int stageNum) {
			// Completing a lower stage never lowers the stored maximum.
			_maxStageEncryped = Mathf.Max(MaxCompleted, stageNum) ^ _key;
		}
	}
}
