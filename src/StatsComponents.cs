/*
 * Unique meta components holding the current fail reason, the lifetime round count and the round
 * duration.
 */
using Entitas.CodeGeneration.Attributes;
using System;
using Entitas;

namespace Zalvevex {
	[Unique]
	[Meta]
	public class CurrentFailReasonComponent : IComponent {
		public FailReason currentFailReason;
	}

	[Meta]
	[Unique]
	[Serializable]
	public class PlayerTotalRoundsCounterComponent : IComponent {
		public int value;
	}

	[Meta]
	[Unique]
	public class RoundDurationComponent : IComponent {
		public float duration;
	}
}
