/*
 * When its animator state is entered, this fades the shared ball in or out according to isFadeIn,
 * either at once or after delay seconds through a timer.
 */
using UnityEngine;

namespace Zalvevex {
	public class FadeBall : StateMachineBehaviour {

		public bool isFadeIn;
		public float delay;

		#region StateMachineBehaviour callbacks

		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (delay > 0f)
				Common.Timer.InvokeDelayed(delay, DoFade, false);
			else
				DoFade();
		}

		protected void DoFade() {
			if (isFadeIn)
				BallController.Instance.FadeIn();
			else
				BallController.Instance.FadeOut();
		}

		#endregion
	}
}
