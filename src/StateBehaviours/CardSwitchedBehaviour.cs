/*
 * Animator state behaviour that tells the animator's TrickCardController the card switch is done
 * when the state is exited.
 */
using UnityEngine;

namespace Zalvevex.StateBehaviours
{
  public class CardSwitchedBehaviour : StateMachineBehaviour
  {
    private TrickCardController _controller;

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      // The controller is looked up on the first exit and cached after that.
      if(_controller == null) _controller = animator.GetComponent<TrickCardController>();

      _controller.CardSwitched();
    }
  }
}
