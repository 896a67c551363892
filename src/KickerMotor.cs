/*
 * Walks the character to a point with a NavMeshAgent while animating it through forward and turn
 * speed parameters. MoveTo stores the target and callback, marks the controller as moving and
 * disables input; TriggerMove then starts MoveRoutine. The routine picks a speed from the
 * distance, waits, steers along the agent's desired velocity until within stopping distance, and
 * eases the animation to a halt. It then turns the body to face world forward, re-enables input,
 * fires MoveDone once, and runs the callback.
 */
using UnityEngine;
using System.Collections;
using Zalvevex.Common;
using DG.Tweening;
using System;

namespace Zalvevex {
	public class KickerMotor : Manager<KickerMotor> {

		private Animator _animator;
		private UnityEngine.NavMeshAgent _agent;
		private Transform _transform;

		private int _forwardSpeedProperty;
		private int _turnSpeedProperty;

		[SerializeField]
		private float _turnSpeed = 360.0f;
		[SerializeField]
		private float _startStopDelay = 0.2f;
		[SerializeField]
		private float _minTurnTime = 0.3f;
		[SerializeField]
		private float _maxTurnTime = 0.7f;
		[SerializeField]
		private float _minSpeed = 0.5f;
		[SerializeField]
		private float _maxSpeed = 1.0f;

		[SerializeField]
		private float _minSpeedDistance = 0.5f;
		[SerializeField]
		private float _maxSpeedDistance = 2.0f;

		private Vector3 _moveTo;
		private Action _callback;

		public Action MoveDone = delegate { };


		protected override void Initialize() {
			_animator = GetComponent<Animator>();
			_agent = GetComponent<NavMeshAgent>();

			_transform = transform;
			_forwardSpeedProperty = Animator.StringToHash("forwardSpeed");
			_turnSpeedProperty = Animator.StringToHash("turnSpeed");
			// The agent moves the transform, but rotation is left to Move and the tweens.
			_agent.updatePosition = true;
			_agent.updateRotation = false;

		}

		public void Move(Vector3 move) {
			
			// Converted to local space and flattened, so z is forward speed and x is sideways.
			move = _transform.InverseTransformDirection(move);
			move = Vector3.ProjectOnPlane(move, Vector3.up);


			float distance = (_agent.destination - _transform.position).magnitude;
			// Gives 1 at the destination and 0 at twice the stopping distance or more. With a
			// stopping distance of 0.5 and 0.5 left, mix is 0.5, so the turn target is halfway to
			// straight ahead and turning fades out on arrival.
			float mix = Mathf.InverseLerp(_agent.stoppingDistance * 2, 0.0f, distance);

			Vector3 turnTarget = Vector3.Lerp(move, Vector3.forward, mix);
			// Signed heading in radians; positive means the target is to the right.
			float turnAmount = Mathf.Atan2(turnTarget.x, turnTarget.z);
			float forwardAmount = move.z;

			_animator.SetFloat(_forwardSpeedProperty, forwardAmount, 0.1f, Time.deltaTime);
			_animator.SetFloat(_turnSpeedProperty, turnAmount, 0.1f, Time.deltaTime);

			ApplyExtraTurnRotation(turnAmount);

		}

		void ApplyExtraTurnRotation(float amount) {
			// Turn amount in radians times _turnSpeed per second: 0.5 at 0.02 s per frame gives
			// 0.5 × 360 × 0.02 = 3.6 degrees.
			_transform.Rotate(0.0f, amount * _turnSpeed * Time.deltaTime, 0.0f);
		}

		public void MoveTo(Vector3 position) {
			MoveTo(position, (Action)null);
		}

		public void MoveTo(Vector3 position, Action callback) {
			_moveTo = position;
			_callback = callback;
			KickerController.Instance.IsMoving = true;
			KickerinhoInput.IsActive = false;
		}

		public void TriggerMove() {
			StartCoroutine(MoveRoutine(_moveTo));
		}

		[ContextMenu("Go to start")]
		public void GotoStart() {
			MoveTo(Vector3.zero);
		}

		protected IEnumerator MoveRoutine(Vector3 moveTo) {

			// Defaults map distances 0.5 to 2 onto speeds 0.5 to 1; at distance 1.25 the speed is
			// 0.75.
			_agent.speed = Mathf.Lerp(_minSpeed, _maxSpeed,
				Mathf.InverseLerp(_minSpeedDistance, _maxSpeedDistance, Vector3.Distance(_transform.position, moveTo)));

			yield return new WaitForSeconds(_startStopDelay);

			// Re-syncs the agent to the current transform and clears any old path before the new
			// destination.
			_agent.Warp(_transform.position);
			_agent.ResetPath();
			_agent.SetDestination(moveTo);

			while ((_transform.position - moveTo).sqrMagnitude > (_agent.stoppingDistance * _agent.stoppingDistance)) {
				Move(_agent.desiredVelocity);
				yield return null;
			}

			float startTime = Time.time;

			while (Time.time - startTime < _startStopDelay) {
				_animator.SetFloat(_forwardSpeedProperty, 0.0f, 0.3f, Time.deltaTime);
				_animator.SetFloat(_turnSpeedProperty, 0.0f, 0.5f, Time.deltaTime);
				yield return null;
			}


			// Scales turn time by how far the character faces away from world forward: 90° gives
			// 0.5, so 0.5 s with the defaults.
			var turnTime = Mathf.Lerp(_minTurnTime, _maxTurnTime, Mathf.Abs(Vector3.Angle(_transform.forward, Vector3.forward)) / 180.0f);

			// Tween rotates the transform while TurnFacing feeds matching turn values to the
			// animator.
			_transform.DORotate(Vector3.zero, turnTime, RotateMode.Fast).SetEase(Ease.InOutSine);
			startTime = Time.time;

			while (Time.time - startTime < turnTime) {
				TurnFacing();
				yield return null;
			}

			KickerController.Instance.IsMoving = false;
			_transform.DORotate(Vector3.zero, _startStopDelay, RotateMode.Fast).SetEase(Ease.InOutSine);
			startTime = Time.time;

			while (Time.time - startTime < _startStopDelay) {
				_animator.SetFloat(_forwardSpeedProperty, 0.0f, 0.2f, Time.deltaTime);
				_animator.SetFloat(_turnSpeedProperty, 0.0f, 0.2f, Time.deltaTime);
				yield return null;
			}

			_agent.Stop();
			KickerinhoInput.IsActive = true;
			MoveDone();
			// Cleared after each move, so subscribers added for this move run only once.
			MoveDone = delegate { };

			// MoveTo without a callback stores null, so this is skipped.
			if (_callback != null) {
				_callback();
				_callback = null;
			}

		}

		protected float TurnFacing() {
			Vector3 turnTarget = _transform.InverseTransformDirection(Vector3.forward);
			float turnAmount = Mathf.Atan2(turnTarget.x, turnTarget.z);
			_animator.SetFloat(_forwardSpeedProperty, 0, 0.2f, Time.deltaTime);
			_animator.SetFloat(_turnSpeedProperty, turnAmount, 0.7f, Time.deltaTime);
			return turnAmount;
		}

	}
}
