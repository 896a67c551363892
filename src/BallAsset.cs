using System;
using System.Collections.Generic;
using Zalvevex.Common;
using Zalvevex.Common.PropertyDrawers;
using UnityEngine;


namespace Zalvevex
{

	[Serializable]
	public class BallAsset : ScriptableObject
	{
		public const string idPrefix = "Ball.";
		[Resource(typeof(Texture2D))]
		[SerializeField]
		protected string _textureResource;
		[Resource(typeof(Mesh))]
		[SerializeField]
		protected string _meshResource;
		[SerializeField]
		protected int _unlocksAtLevel;
		[SerializeField, HideInInspector]
		protected List<BuffEntry> _buffs;

		private GenericDurableItem _item;
		private List<BuffBase> _buffInstances;
		private bool _isEquipped;

		/// <summary>
		/// Returns the id
		/// </summary>
		public string Id {

			get { return _item.ItemId; }
		}

		/// <summary>
		/// Creates the item and the buff instances
		/// </summary>
		public void Init ()
		{
			_isEquipped = false;
			// The id is idPrefix plus the asset name, e.g. "Ball." + "Red" gives "Ball.Red", so
			// renaming the asset changes the stored ownership key.
			_item = new GenericDurableItem (idPrefix + name);

			//If the ball is free, ensure it is set as owned
			if (Price.IsFree && !IsOwned)
				_item.SetOwned (true);

			_buffInstances = new List<BuffBase> ();
			// Buff instances are created once here; SetEquipped only toggles them.
			foreach (var b in _buffs) {
				_buffInstances.Add (BuffFactory.Create (b));
			}
		}

		public List<BuffEntry> Buffs {
			get { return _buffs; }
		}

		/// <summary>
		/// Called by PlayerAsset when buffs are enabled/disabled
		/// </summary>
		public void SetEquipped (bool isEquipped)
		{
			// Buffs change only when the state changes, so repeated calls never activate or
			// deactivate twice.
			if (isEquipped != _isEquipped) {
				foreach (var b in _buffInstances) {
					if (isEquipped) {
						b.Activate ();
					}
					else {
						b.Deactivate ();
					}
				}
			}
			_isEquipped = isEquipped;
		}

		/// <summary>
		/// Returns the level where the item is unlocked
		/// </summary>
		public int UnlocksAtLevel {
			get { return _unlocksAtLevel; }
		}
			
		/// <summary>
		/// Buys the item
		/// </summary>
		public bool Buy ()
		{
			return _item.Buy ();
		}

		/// <summary>
		/// Sets the item as owned
		/// </summary>
		public void SetOwned ()
		{
			_item.SetOwned (true);
		}

		/// <summary>
		/// Checks if the item is already owned
		/// </summary>
		/// <returns><c>true</c> if this instance is owned; otherwise, <c>false</c>.</returns>
		public bool IsOwned {
			get { return _item.IsOwned; }
		}

		/// <summary>
		/// Gets the price
		/// </summary>
		/// <value>The price.</value>
		public Price Price {
			get { return _item.GetPrice (); }
		}

		/// <summary>
		/// Gets the localized name
		/// </summary>
		/// <value>The name of the localized.</value>
		public string LocalizedName {
			get { return _item.LocalizedName; }
		}

		/// <summary>
		/// Gets the texture asset
		/// </summary>
		public string MainTexturePath {
			get { return _textureResource; }
		}

		/// <summary>
		/// Gets the mesh asset
		/// </summary>
		public string MeshPath {
			get { return _meshResource; }
		}
	}
}
