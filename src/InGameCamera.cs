/*
 * In-game camera state that follows the kicker from a fixed z offset, at a height clamped from a
 * point between the ball and the boy. It smooths its rotation and position toward those targets.
 * For transitionTime seconds after OnEnter it uses transitionSpeed and aims from the destination
 * point; after that it uses gameSpeed and aims from its current position.
 */
using System;
using UnityEngine;

namespace Zalvevex {
	public class InGameCamera : CameraState {
		public float minHeight = .5f;
		public float maxHeight = 1f;

		public float cameraMoveDelay = .5f;
		public float cameraMoveTime = 3f;
		public float distanceFromAvatar = 3f;

		public Transform boyTransform;
		public Transform ballTransform;

		[Range(0, 1)]
		public float ballToBoyLookRatio;

		public float transitionTime = 1f;

		public SpeedParams gameSpeed;
		public SpeedParams transitionSpeed;

		private Transform _transform;

		private float _enterTime;
		private Vector3 _positionCached;

		/// <summary>
		/// OnEnter and OnUpdate depend on this cached transform, so Start must run before either of
		/// them.
		/// </summary>
		private void Start() {
			_transform = transform;
		}

		public override void OnEnter() {
			base.OnEnter();

			_enterTime = Time.time;
			// Smoothing starts from wherever the camera was when the state was entered.
			_positionCached = _transform.localPosition;
		}

		public override void OnUpdate() {
			var speedParams = IsInTransition ? transitionSpeed : gameSpeed;
			var deltaTime = Time.smoothDeltaTime;
			var dstPos = DstPosition;

			// Each lerp factor is speed times delta time. Unity clamps it to 1, so a factor of 1
			// or more snaps straight to the target.
			_transform.rotation = Quaternion.Lerp(_transform.rotation, DstRotation, speedParams.lookSpeed * deltaTime);
			var cachedPos = Vector3.Lerp(_positionCached, dstPos, speedParams.horizontalMoveSpeed * deltaTime);

			// Vertical movement is smoothed apart from the rest, so height can follow at its own
			// speed and replaces the y from the horizontal lerp.
			cachedPos.y = Mathf.Lerp(_positionCached.y, dstPos.y, speedParams.verticalMoveSpeed * deltaTime);
			_positionCached = cachedPos;

			_transform.localPosition = _positionCached;
		}

		public bool IsInTransition {
			get { return _enterTime + transitionTime > Time.time; }
		}

		protected Vector3 LookTarget {
			get {
				// A ratio of 0 looks at the ball, and 1 looks at the boy.
				return Vector3.Lerp(ballTransform.position, boyTransform.position, ballToBoyLookRatio);
			}
		}

		protected Quaternion DstRotation {
			get {
				return Quaternion.LookRotation(
					IsInTransition
						? LookTarget - DstPosition
						: LookTarget - _transform.localPosition
				);
			}
		}

		protected Vector3 DstPosition {
			get {
				var position = KickerController.Instance.transformCached.localPosition;

				position.z += distanceFromAvatar;
				// Height follows the look point but stays within minHeight and maxHeight.
				position.y = Mathf.Clamp(LookTarget.y, minHeight, maxHeight);

				return position;
			}
		}

		[Serializable]
		public struct SpeedParams {
			public float lookSpeed;
			public float verticalMoveSpeed;
			public float horizontalMoveSpeed;
		}
	}
}
