/*
 * Serialized stage setup: each stage script lists trick parameters and finds the tricks tied to
 * its number in TrickConfig. A ScriptableObject holds the scripts and level-cap pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zalvevex {
	[Serializable]
	public class StageScript {
		public List<TrickParameters> tricks;
		public int stageNumber;
		
		public TrickItem UnlocksTrick { 
			get { 
				// Returns the first trick whose stage number matches, or null if none does.
				return TrickConfig.TrickItems.Find(t=> t.StageNumber == stageNumber);
			}
		}

		public IEnumerable<TrickItem> AllPastTricks {
			get {
				// Lazily enumerates tricks from this stage or earlier that are not yet owned. It
				// is re-evaluated each time it is iterated.
				return TrickConfig.TrickItems.Where(t=> t.StageNumber <= stageNumber && !t.IsOwned);
			}
		}
	}

	[Serializable]
	public class LevelCapData {
		public int level;
		public int stage;
	}

	public class StageConfig : ScriptableObject {
		public List<StageScript> scripts;
		public List<LevelCapData> levelCapData;
	}
}
