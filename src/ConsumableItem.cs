/*
 * Abstract base for priced items with a level. Consume raises the level by one, and every write to
 * Level, even the same value, fires LevelChanged.
 */
using System;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex {
	[Serializable]
	public abstract class ConsumableItem : MonoBehaviour {
		/// <summary>
		/// It starts with an empty handler, so the Level setter can invoke it without a null check.
		/// </summary>
		public event Action LevelChanged = () => { };

		public const int maxLevel = 3;

		[SerializeField]
		protected Price _price;

		private int _level;

		public Price Price {
			get { return _price; }
		}

		public virtual void Consume() {
			Level++;
		}

		public int Level {
			get { return _level; }
			set {
				_level = value;
				LevelChanged();
			}
		}

		public abstract string Id { get; }

		public virtual string LocalizedName {
			get { return LocalizationManager.GetLocalizedText("consumable_" + Id); }
		}
	}
}
