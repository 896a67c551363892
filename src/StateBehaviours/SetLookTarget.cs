/*
 * On state entry this points the current IK provider's look at the target chosen in the inspector:
 * the main camera, the ball's look target, or the sky, ground or side transform from LookTargets.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.StateBehaviours {
	public class SetLookTarget : StateMachineBehaviour {

		public enum TargetType {
			CAMERA,
			BALL,
			SKY,
			GROUND,
			SIDE
		};
		public TargetType target;
		private Transform _cameraTransform;

		#region Monobehaviour lifecycle

		private void OnEnable() {
			if (_cameraTransform == null && Camera.main != null)
				_cameraTransform = Camera.main.transform;
		}

		#endregion

		#region StateBehaviour callbacks

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// The camera is cached on enable and looked up again here, because Camera.main may be
			// null at enable time. If it is still null, CAMERA passes a null target.
			if (_cameraTransform == null && Camera.main != null)
				_cameraTransform = Camera.main.transform;
			var ik = Manager<KickerController>.Instance.CurrentIKProvider;

			switch (target) {
				case TargetType.BALL:
					ik.SetLookTarget(BallController.Instance.LookTarget);
					break;
				case TargetType.CAMERA:
					ik.SetLookTarget(_cameraTransform);
					break;
				case TargetType.SKY:
					ik.SetLookTarget(LookTargets.Instance.sky);
					break;
				case TargetType.GROUND:
					ik.SetLookTarget(LookTargets.Instance.ground);
					break;
				case TargetType.SIDE:
					ik.SetLookTarget(LookTargets.Instance.side);
					break;
			}
		}
		#endregion
	}
}
