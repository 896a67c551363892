/*
 * Sets whether the kicker's animator applies root motion, on both sub-state-machine entry and
 * state entry. It uses the controller's Animator property, falling back to the Animator component
 * on the controller's object, and does nothing if there is no controller instance.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.StateBehaviours {
	/// <summary>
	/// Allows to manage if the animator should drive kicker motion.
	/// </summary>
	public class SetRootMotion : StateMachineBehaviour {

		public bool useRootMotion = false;

		#region StateBehaviour callbacks

		override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
			DoJob();
		}

		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			DoJob();
		}

		private void DoJob() {
			var controller = Manager<KickerController>.Instance;
			if (controller != null) {
				if (controller.Animator != null)
					controller.Animator.applyRootMotion = useRootMotion;
				else
					controller.GetComponent<Animator>().applyRootMotion = useRootMotion;
			}
		}
		#endregion
	}
}
