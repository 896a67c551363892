/*
 * On state entry this calls TriggerMove on the KickerMotor of the animator's object, caching the
 * component after the first lookup.
 */
using UnityEngine;

namespace Zalvevex.StateBehaviours {
	/// <summary>
	/// Triggers the state machine move.
	/// </summary>
	public class TriggerMove : StateMachineBehaviour {

		private KickerMotor _motor;

		#region StateBehaviour callbacks

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (_motor == null)
				_motor = animator.GetComponent<KickerMotor>();

			_motor.TriggerMove();
		}

		#endregion
	}
}
