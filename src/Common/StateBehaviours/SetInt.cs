/*
 * Animator state behaviour that writes a fixed integer to a parameter on entry or exit, as chosen
 * by when, for a state or a sub-state machine.
 */
using UnityEngine;

namespace Zalvevex.Common.StateBehaviours
{
	public class SetInt : StateMachineBehaviour
	{
		public string propertyName;
		public int value;
		public StateAction when;

		private int _propertyHash;

		/// <summary>
		/// The hash is computed once on enable, so later changes to propertyName are not picked up.
		/// </summary>
		void OnEnable() {
			_propertyHash = Animator.StringToHash(propertyName);
		}


		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (when == StateAction.Enter) {
				animator.SetInteger(_propertyHash, value);
			}
		}

		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (when == StateAction.Exit) {
				animator.SetInteger(_propertyHash, value);
			}
		}

		override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash){
			if (when == StateAction.Enter) {
				animator.SetInteger(_propertyHash, value);
			}
		}

		override public void OnStateMachineExit(Animator animator, int stateMachinePathHash){
			if (when == StateAction.Exit) {
				animator.SetInteger(_propertyHash, value);
			}

		}
	}
}
