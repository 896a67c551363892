/*
 * Base for one running instance of a trick. Subclasses supply the definition, the parameters, the
 * ball target and the entry time. This class supplies variant picking, ball velocity aiming and a
 * next state that is chosen lazily. Next is requested from the manager's current Strategy once and
 * then cached, so TrickDone and NextTrickTransitionTime see the same follow-up.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalvevex {

	/// <summary>
	/// Trick state implement contains the dynamic logic of the trick (state machine)
	/// that is a particular instance of the given trick
	/// </summary>
	public abstract class TrickState {

		public TrickVariant Variant { get; protected set; }

		public abstract Vector3 DesiredBallPosition { get; }

		public virtual Vector3 EndAvatarPosition { get { return KickerController.Instance.transformCached.localPosition; } }

		/// <summary>
		/// Without a chosen variant, the exit imposes no minimum time.
		/// </summary>
		public virtual float MinExitTime { get { return Variant != null ? Variant.ExitTime : 0f; } }

		public abstract float MinEntryTime { get; }

		public float DesiredTransitionTime {
			get {
				switch (Parameters.speed) {
				    case TrickSpeed.Slow: return Definition.Transition.slowTime;
				    case TrickSpeed.Medium: return Definition.Transition.medTime;
				    case TrickSpeed.Fast: return Definition.Transition.fastTime;
				    // Any unlisted speed falls back to the slow time.
				    default: return Definition.Transition.slowTime;
				}
			}
		}

		/// <summary>
		/// Returns current trick's definition
		/// </summary>
		public abstract TrickDefinition Definition { get; }

		/// <summary>
		/// Represents the way this trick needs to be run (speed, etc.)
		/// </summary>
		public abstract TrickParameters Parameters { get; }

		private TrickState _nextState;

		protected TrickState()
		{
		}

		public virtual void ProcessButtonUp(bool isLeftClick)
		{
		}

		public virtual void ProcessButtonDown(bool isLeftClick)
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnExit()
		{
		}

		public virtual void OnPickVariant()
		{
			if (Definition.NumberOfVariants < 1)
				return;
			if (Definition.NumberOfVariants < 2) {
				Variant = Definition.DefaultVariant;
				return;
			}
			// The position comes from the manager's current state, which may be a different state
			// than this one.
			var pos = TrickManager.CurrentState.EndAvatarPosition;
			NavMeshHit hit;
			NavMesh.FindClosestEdge(pos, out hit, -1); // all bits set
			var candidateVariants = new List<int>(Definition.NumberOfVariants);
			// A variant fits only if its exit is shorter than the next state's spare time; e.g.
			// desired 0.8 minus entry 0.5 allows an exit below 0.3, and an idle next state sets no
			// limit.
			var minDiff = Next is IdleTrickState ? float.PositiveInfinity : Next.DesiredTransitionTime - Next.MinEntryTime;
			for (int i = 0; i < Definition.NumberOfVariants; ++i) {
				if (Definition.BounceVariants[i].CanBeRunAt(pos, hit.distance, Parameters.side)
				    && Definition.BounceVariants[i].ExitTime < minDiff) {
					candidateVariants.Add(i);
				}
			}
			// Picks at random among fitting variants, otherwise among enabled ones, and falls back
			// to index 0 if none are enabled.
			if (candidateVariants.Count > 0) {
				Variant = Definition.BounceVariants[candidateVariants[Random.Range(0, candidateVariants.Count)]];
			} else {
				for (int i = 0; i < Definition.NumberOfVariants; ++i) {
					if (Definition.BounceVariants[i].IsEnabled)
						candidateVariants.Add(i);
				}
				Variant = Definition.BounceVariants[candidateVariants.Count > 0 ? candidateVariants[Random.Range(0, candidateVariants.Count)] : 0];
			}
		}

		public virtual void OnUpdate()
		{
		}

		protected BallController Ball {
			get {
				return BallController.Instance;
			}
		}

		protected void SetBallXZVelocity(float timeToTouch)
		{
			var velocity = Ball.Velocity;
			var ballPos = Ball.transformCached.position;
			// Sets horizontal speed so the ball covers the gap in timeToTouch; e.g. a gap of 2
			// over 0.5 gives 4, and the vertical speed is kept.
			velocity.x = (DesiredBallPosition.x - ballPos.x) / timeToTouch;
			velocity.z = (DesiredBallPosition.z - ballPos.z) / timeToTouch;
			Ball.Velocity = velocity;
		}

		public virtual TrickState Next {
			get {
				if (_nextState == null) {
					// Cached after the first call, so later strategy changes do not alter an
					// already chosen follow-up.
					_nextState = TrickManager.Instance.Strategy.Evaluate(this).CreateState();
				}
				return _nextState;
			}
		}
	}
}
