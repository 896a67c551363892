/*
 * Base for buffs: a numeric Value plus optional activate and deactivate hooks.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex{
	public abstract class BuffBase 
	{
		public abstract float Value { get; } 

		public virtual void Activate(){}
		public virtual void Deactivate(){}
	}
}
