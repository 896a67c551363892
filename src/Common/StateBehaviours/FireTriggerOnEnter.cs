/*
 * Animator state behaviour that sets the named trigger each time its state is entered.
 */
using UnityEngine;

namespace Zalvevex.Common.StateBehaviours
{
    public class FireTriggerOnEnter : StateMachineBehaviour
    {
        public string triggerName;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetTrigger(triggerName);
        }
    }
}
