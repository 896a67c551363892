/*
 * Menu camera that lets a horizontal drag orbit the view around a look target, up to plus or minus
 * _maxAngle degrees. While dragging it also turns the kicker's avatar container the other way, and
 * on release it eases that container back to zero. Outside a drag, the base menu camera behaviour
 * runs.
 */
using DG.Tweening;
using UnityEngine;

namespace Zalvevex {
	public class CustomizationCamera : MenuCamera {
		[SerializeField]
		protected Transform _lookTarget;

		[SerializeField]
		protected float _maxAngle = 30f;

		private bool _isDragging;
		private float _prevPos;
		private float _totalAngle;
		private Transform _avatarContainer;

		protected override void Awake() {
			base.Awake();

			_avatarContainer = Common.Manager<KickerController>.Instance.transform;
		}

		public override void OnUpdate() {
			if (!_isDragging) {
				base.OnUpdate();
			} else {
				// Dragging across the full screen width adds _maxAngle degrees.
				var delta = (Input.mousePosition.x - _prevPos) / Screen.width * _maxAngle;
				var angle = Mathf.Clamp(_totalAngle + delta, -_maxAngle, _maxAngle);
				// This rotates by the old total minus the new one, so the orbit runs opposite to
				// the drag direction.
				CameraTransform.RotateAround(_lookTarget.position, Vector3.up, _totalAngle - angle);

				// This uses the total from before this frame's update. With _maxAngle 30 and a
				// total of 15, the yaw is lerp(0, 90, 0.5), which is 45 degrees.
				_avatarContainer.localEulerAngles = new Vector3(
					0f,
					Mathf.Sign(_totalAngle) * Mathf.Lerp(0f, 120f - _maxAngle, Mathf.Abs(_totalAngle) / _maxAngle),
					0f
				);

				_totalAngle = angle;
				_prevPos = Input.mousePosition.x;
			}
		}

		public void BeginDrag() {
			_isDragging = true;
			_prevPos = Input.mousePosition.x;
			_totalAngle = 0f;
		}

		public void EndDrag() {
			_isDragging = false;
			_avatarContainer.DOLocalRotate(Vector3.zero, .3f);
		}
	}
}
