/*
 * Describes a trick as a durable item with an id, a level, a stage and points, and loads its card
 * images from resources. The card path is built from the trick id, with a default card when
 * nothing loads. The item id joins the trick id and the level and is cached after first use.
 */
using System;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
	[Serializable]
	public class TrickItem : DurableItem
	{
		private const string defaultCard = "Cards/WTF";
		private const string cardBack = "Cards/CardBack";

		[SerializeField]
		protected string _trickId;

		[SerializeField]
		protected int _trickIdHash;

		[SerializeField]
		protected TrickLevel _level;

		[SerializeField]
		public int _stage;

		[SerializeField]
		public int _points;

		private string _itemId;

		public TrickItem()
		{
		}
		public int Points
		{
			get { return _points; }
		}

		public string CardTextureResource
		{
			get { return "Cards/" + TrickId; }
		}
		public int StageNumber
		{
			get { return _stage; }
		}

		public Texture2D CardTexture
		{
			get 
			{ 
				UnityEngine.Object res = ResourcesManager.Load(CardTextureResource);
				if(res == null)
				{
					res = ResourcesManager.Load(defaultCard);
				}
				return (Texture2D)res;
			}
		}

		public static Texture2D CardBack
		{
			get 
			{ 
				return (Texture2D)ResourcesManager.Load(cardBack);
			}
		}

		public override string LocalizedName
		{
			get
			{
				return LocalizationManager.GetLocalizedText("Header_" + TrickId);
			}
		}

		public TrickLevel Level
		{
			get { return _level; }
		}

		public string TrickId
		{
			get { return _trickId; }
		}

		public static TrickItem Create(string trickId, int points, TrickLevel level)
		{
			return new TrickItem(){_trickId = trickId, _points = points, _level = level };
		}

		public override string ItemId
		{
			get 
			{ 
				if(string.IsNullOrEmpty(_itemId))
				{
					// Example: trick id Kick with a level whose name is Pro gives Kick.Pro; once
					// built, the value is returned as is.
					_itemId = _trickId + "." + _level.ToString();
				}
				return _itemId;
			}
		}
	}
}
