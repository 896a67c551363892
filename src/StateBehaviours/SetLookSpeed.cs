/*
 * On state entry this sets the current IK provider's look speed. On the first entry it saves the
 * previous speed, so that it can be restored on exit when resetOnExit is set.
 */
using UnityEngine;

namespace Zalvevex.StateBehaviours {
	public class SetLookSpeed : StateMachineBehaviour {

		public float lookSpeed;
		public bool resetOnExit;
		private float _oldSpeed;
		private bool _isEntered;

		#region StateBehaviour callbacks

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// A re-entry before an exit keeps the speed saved first, instead of capturing this
			// behaviour's own value.
			if (!_isEntered) {
				_oldSpeed = Common.Manager<KickerController>.Instance.CurrentIKProvider.GetLookSpeed();
				_isEntered = true;
			}
			Common.Manager<KickerController>.Instance.CurrentIKProvider.SetLookSpeed(lookSpeed);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (resetOnExit)
				Common.Manager<KickerController>.Instance.CurrentIKProvider.SetLookSpeed(_oldSpeed);

			_isEntered = false;
		}

		#endregion
	}
}
