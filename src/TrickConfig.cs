/*
 * A trick catalogue asset, loaded from the Resources asset named TrickConfig on first access, when
 * each trick item is initialised once. Static helpers find a trick by id and level, list every
 * item of a trick, or map a trick id to its hash.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Zalvevex;

public class TrickConfig : ScriptableObject {
	[Serializable]
	public struct HashEntry {
		public string trickId;
		public int hash;
	}

	[SerializeField]
	protected List<TrickItem> _tricks;
	[SerializeField]
	protected List<HashEntry> _hashes;

	public List<TrickItem> Items { get { return _tricks; } }

	protected static TrickConfig _instance;
	public static TrickConfig Instance {
		get {
			if (_instance == null) {
				_instance = Resources.Load<TrickConfig>("TrickConfig");
				foreach (var item in _instance.Items)
					item.Initialize();
			}
			return _instance;
		}
	}

	public static TrickItem GetTrick(string trickId, TrickLevel aLevel) {
		// This matches item ids of the form trickId + "." + level name and returns the first
		// match, or null if there is none.
		return TrickItems.Find((TrickItem t) => { return t.ItemId.Equals(trickId + "." + aLevel.ToString()); });
	}

	public static IEnumerable<TrickItem> GetItemsForTrick(string trickId) {
		return Instance._tricks.FindAll((t) => { return t.TrickId == trickId; });
	}

	public static int TrickIdToHash(string trickId) {
		var index = Instance._hashes.FindIndex((e) => { return e.trickId == trickId; });
		// An unknown id leaves index at -1, so the list indexer throws.
		return Instance._hashes[index].hash;
	}

	public static List<TrickItem> TrickItems {
		get {
			return Instance._tricks;
		}
	}
}
