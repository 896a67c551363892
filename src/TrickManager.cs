/*
 * A manager that owns the running TrickState and drives the trick state machine. Initialize
 * collects child TrickDefinitions apart from the start, fail and success idle states, then
 * installs the random next-state strategy. Start enters the start state and Update ticks the
 * current state each frame. Input goes to the current state, and TrickDone advances to that
 * state's cached Next. SetState updates the kicker animator ids, runs OnExit on the old state
 * before OnEnter on the new one, and then raises StateChanged.
 */
using UnityEngine;
using System.Collections.Generic;
using Zalvevex.Common;

namespace Zalvevex
{
	public class TrickManager : Manager<TrickManager>
	{
		public IdleTrick startState;
		public IdleTrick failState;
		public IdleTrick successState;
		public TrickTransitionMatrix transitionMatrix;

		protected List<TrickDefinition> _tricks;

		protected NextStateStrategy _defaultStrategy;

		protected TrickState _currentState = null;

		public static BetterEvent<StateChangeData> StateChanged = new BetterEvent<StateChangeData>(10);

		public TrickManager()
		{
		}

		protected override void Initialize()
		{
			_tricks = new List<TrickDefinition>(GetComponentsInChildren<TrickDefinition>());

			// The idle states live in their own fields and GetDefinition checks them first, so
			// TrickDefinitions lists only ordinary tricks.
			_tricks.Remove(startState);
			_tricks.Remove(failState);
			_tricks.Remove(successState);

			_defaultStrategy = Manager<RandomStateStrategy>.Instance;
			// Each Initialize, Restart included, puts the default strategy back in place of any
			// custom one.
			Strategy = _defaultStrategy;
		}

		void Start()
		{
			SetState(startState.CreateState());
		}

		void Update()
		{
			if (_currentState != null)
				_currentState.OnUpdate();
		}

		public void Restart()
		{
			// Re-collects tricks and resets the strategy but leaves the current state running.
			Initialize();
		}

		static public void ProcessButtonUp(bool isLeftClick)
		{
			CurrentState.ProcessButtonUp(isLeftClick);
		}

		static public void ProcessButtonDown(bool isLeftClick)
		{
			CurrentState.ProcessButtonDown(isLeftClick);
		}

		static public NextStateStrategy DefaultStateStrategy { get { return Instance._defaultStrategy; } }

		public static float NextTrickTransitionTime
		{
			get {
				// Reading Next asks the strategy for the follow-up state if none was chosen yet.
				var next = Instance._currentState.Next;
				var current = Instance._currentState;
				if (next == null)
					return 1f;
				// Takes the largest of three lower bounds; e.g. next entry 0.3 plus current exit
				// 0.2 gives 0.5, desired 0.4, matrix minimum 0.6, so the result is 0.6.
				return Mathf.Max(next.MinEntryTime + current.MinExitTime, next.DesiredTransitionTime, Instance.transitionMatrix.GetTransitionMinTime(current.Definition, next.Definition));
			}
		}

		static public TrickState CurrentState { get { return Instance._currentState; } }

		public List<TrickDefinition> TrickDefinitions {
			get {
				return _tricks;
			}
		}

		public static TrickDefinition GetDefinition(string trickId)
		{
			// A linear search that checks the idle states first, then ordinary tricks in list
			// order, and returns null when no id matches.
			if (trickId == Instance.startState.Id)
				return Instance.startState;
			if (trickId == Instance.failState.Id)
				return Instance.failState;
			if (trickId == Instance.successState.Id)
				return Instance.successState;
			var trickDefinitions = Instance.TrickDefinitions;
			for (int i = 0; i < trickDefinitions.Count; ++i) {
				if (trickDefinitions[i].Id == trickId) {
					return trickDefinitions[i];
				}
			}

			return null;
		}

		public static TrickDefinition GetDefinition(int trickIdHash)
		{
			// Same search by hash; if two ids share a hash, the first one checked wins.
			if (trickIdHash == Instance.startState.IdHash)
				return Instance.startState;
			if (trickIdHash == Instance.failState.IdHash)
				return Instance.failState;
			if (trickIdHash == Instance.successState.IdHash)
				return Instance.successState;
			var trickDefinitions = Instance.TrickDefinitions;
			for (int i = 0; i < trickDefinitions.Count; ++i) {
				if (trickDefinitions[i].IdHash == trickIdHash) {
					return trickDefinitions[i];
				}
			}

			return null;
		}

		public NextStateStrategy Strategy { get; set; }

		public static void TrickDone()
		{
			// Moves to the state already chosen for Next, which also fixed the transition time
			// used for it.
			SetState(CurrentState.Next);
		}

		public bool IsTransitionValid(TrickDefinition source, TrickDefinition destination)
		{
			// A destination that cannot run is rejected even from idle; an idle source skips
			// validators and the matrix.
			if (!destination.CanBeRun)
				return false;
			// Transition from any trick to any trick is valid from the Idle
			if (source is IdleTrick)
				return true;

			// Every validator on both sides must agree, and the transition matrix then has the
			// final say.
			for (int i = 0; i < source.TransitionValidators.Count; ++i) {
				if (!source.TransitionValidators[i].CanTransitionTo(destination))
					return false;
			}
			for (int i = 0; i < destination.TransitionValidators.Count; ++i) {
				if (!destination.TransitionValidators[i].CanTransitionFrom(source))
					return false;
			}
			return transitionMatrix.IsTransitionAllowed(source, destination);
		}

		public static void Fail()
		{
			// Prevent the lock on a9 - b12 (Fail -> Fail* -> Fail**)
			if (CurrentState.Definition != Instance.failState)
				SetState(Instance.failState.CreateState());
		}

		public static void SetState(TrickState next)
		{
			// Re-setting the same instance is a no-op, so OnExit and OnEnter do not run twice on
			// it.
			if (next == Instance._currentState)
				return;

			var previous = Instance._currentState;
			Instance._currentState = next;

			// Animator ids change before the exit and enter callbacks, so both already see the new
			// trick's ids.
			KickerController.Instance.TrickId = next.Definition.AnimatorParams.trickId;
			KickerController.Instance.PoseId = next.Definition.AnimatorParams.poseId;

			if (previous != null)
				previous.OnExit();
			next.OnEnter();

			StateChanged.Invoke(new StateChangeData { prev = previous, next = next });
		}

		/// <summary>
		/// A new play session starts without the listeners of the last one.
		/// </summary>
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
		private static void ResetState()
		{
			StateChanged = new BetterEvent<StateChangeData>(10);
		}

		public struct StateChangeData
		{
			public TrickState prev;
			public TrickState next;
		}
	}
}
