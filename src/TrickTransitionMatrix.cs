/*
 * Holds the trick transition rules: a list of blocked source and destination trick id pairs, and
 * minimum times between poses. In a pose rule, -1 is a wildcard, and bothWays rules also match in
 * reverse.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Zalvevex {
	public class TrickTransitionMatrix : ScriptableObject {

		[Serializable]
		public struct Transition {
			public string sourceId;
			public string destId;
		}

		[Serializable]
		public class PoseTransition {
			public int fromPose;
			public int toPose;
			public float minTime;
			public bool bothWays;
		}

		[SerializeField]
		protected List<Transition> _disabledTransitions;
		[SerializeField]
		protected List<PoseTransition> _poseTransitions;

		#region Public interface

		public bool IsTransitionAllowed(TrickDefinition source, TrickDefinition destination) {
			var index = _disabledTransitions.FindIndex((x) => { return x.sourceId == source.Id && x.destId == destination.Id; });
			return index < 0;
		}

		public float GetTransitionMinTime(TrickDefinition from, TrickDefinition to) {
			if(from == to) {
				return 0f;
			}
			var transition = _poseTransitions.Find((t) => {
				var matches = (t.fromPose == from.AnimatorParams.poseId || t.fromPose == -1) && (t.toPose == to.AnimatorParams.poseId || t.toPose == -1)
					|| t.bothWays && (t.fromPose == to.AnimatorParams.poseId || t.fromPose == -1) && (t.toPose == from.AnimatorParams.poseId || t.toPose == -1);
				// A rule with both poses set to -1 is ignored, so a full catch-all never matches.
				// Example: a rule with fromPose 2 and toPose -1 matches any move out of pose 2.
				// The first matching rule's minTime is returned.
				return matches && (t.fromPose >= 0 || t.toPose >= 0);
			});

			return transition != null ? transition.minTime : 0f;
		}
		#endregion
	}
}
