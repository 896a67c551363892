/*
 * Identifies one trick step by the hash of its definition's id, together with its side and speed.
 * The definition is looked up on first use and kept until Reset, so Reset is needed after
 * trickHash changes.
 */
using UnityEngine;
using System;

namespace Zalvevex
{		
	/// <summary>
	/// Trick parameters
	/// </summary>
	[Serializable]
	public class TrickParameters
	{
		public int trickHash;
		public TrickSide side;
		public TrickSpeed speed;
		private TrickDefinition _definition;

		public TrickDefinition Definition
		{
			get 
			{
				if(_definition == null)
				{
					_definition = TrickManager.GetDefinition(trickHash);
				}
				return _definition; 
			}
		}

		public string TrickId
		{
			get { return Definition.Id; }
		}

		public TrickState CreateState()
		{
			return Definition.CreateState(this);
		}

		public void Reset()
		{
			_definition = null;
		}
	}
}
