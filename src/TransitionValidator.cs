/*
 * An abstract component that answers whether a transition into, or out of, a given trick
 * definition is allowed.
 */
using UnityEngine;

namespace Zalvevex
{
	public abstract class TransitionValidator : MonoBehaviour
	{
		public abstract bool CanTransitionTo(TrickDefinition def);
		public abstract bool CanTransitionFrom(TrickDefinition def);
	}
}
