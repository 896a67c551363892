/*
 * A durable item whose id comes from the constructor; _id is set before Initialize runs.
 */
using UnityEngine;

namespace Zalvevex
{
	public class GenericDurableItem : DurableItem
	{
		private string _id;

		public GenericDurableItem(string id)
		{
			_id = id;
			Initialize();
		}

		public override string ItemId
		{
			get
			{
				return _id;
			}
		}
	}
}
