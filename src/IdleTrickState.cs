/*
 * Idle state between tricks: it keeps the kicker near its origin and away from nav mesh edges,
 * walking it back to zero when either limit is broken, and it advances to the next trick when the
 * button is released while the ball is still.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex {
	public class IdleTrickState : TrickState {
		private IdleTrick _definition;
		private TrickParameters _parameters;
		private float _elapsed;
		public IdleTrickState(TrickParameters parameters, IdleTrick definition) {
			_definition = definition;
			_parameters = parameters;
		}

		public override void OnEnter() {
			Timer.InvokeDelayed(_definition.goBackDelay, CheckDistance);
			// Offsetting the timer by goBackDelay lines the periodic check up behind the delayed
			// one: with a delay of 2 and _elapsed at 0, checks run at 2 s and then at 7 s.
			_elapsed -= _definition.goBackDelay;
			Next.OnPickVariant();
		}
		
		public override void OnUpdate() {
			_elapsed += Time.deltaTime;
			if (_elapsed > 5)
			{
				CheckDistance();
				_elapsed = 0;
			}
		}

		public override void OnExit() {
			base.OnExit();
			Manager<KickerController>.Instance.ResetTriggerTrick();
		}

		public override  TrickDefinition Definition {
			get {
				return _definition;
			}
		}

		public override  float MinEntryTime {
			get {
				return 0.75f;
			}
		}

		public override void ProcessButtonUp(bool isLeftClick) {
			if (!Ball.IsMoving) {
				Ball.MoveToNextTrick();
				TrickManager.TrickDone();
				Ball.Restart();
			}
		}

		public override  TrickParameters Parameters {
			get {
				return _parameters;
			}
		}
		public override Vector3 DesiredBallPosition {
			get {
				Vector3 res = _definition.ballPosition + KickerController.Instance.transformCached.localPosition;
				res.y = 0;
				return res;
			}
		}
		public override float MinExitTime {
			get {
				return 0.55f;
			}
		}

		protected void CheckDistance()
		{
			// Compares squared lengths to skip a square root: a radius of 3 gives 9, so local
			// position (2,0,2), with squared length 8, counts as inside.
			float squareRadius = _definition.goBackRadius * _definition.goBackRadius;

			NavMeshHit hit;
			NavMesh.FindClosestEdge(Manager<KickerController>.Instance.transformCached.localPosition, out hit, NavMesh.AllAreas);

			if(Manager<KickerController>.Instance.transformCached.localPosition.sqrMagnitude > squareRadius || hit.distance < _definition.edgeDistance)
				Manager<KickerMotor>.Instance.MoveTo(Vector3.zero);
			
		}
	}
}
