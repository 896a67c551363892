/*
 * Tracks whether a purchasable item is owned and keeps that flag in persistent storage under a key
 * built from ItemId. Initialize reads the flag, then registers SaveState and LoadState so the flag
 * is written on each save and reread on each load.
 */
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex {
	//Item that can be kept in inventory and bought only once.
	public abstract class DurableItem : Item {
		bool _isOwned = false;

		protected DurableItem () : base()
		{
		}

		public virtual void Initialize()
		{
			LoadState ();

			PersistentStorage.Saving.Add (SaveState);
			PersistentStorage.Loaded.Add (LoadState);
		}

		public void SetOwned(bool isOwned = true)
		{
			_isOwned = isOwned;
		}

		public bool IsOwned { get { return _isOwned; } }

		public override bool Buy ()
		{
			bool result = base.Buy ();
			if (result) {
				// A failed base purchase leaves the ownership flag unchanged.
				SetOwned (true);
			}
			return result;
		}

		protected string PersistanceId { get { return "elmevex.item." + ItemId; } }

		protected virtual void SaveState()
		{
			PersistentStorage.SetBool (PersistanceId, _isOwned);
		}

		protected virtual void LoadState()
		{
			_isOwned = PersistentStorage.GetBool (PersistanceId);
		}
	}
}
