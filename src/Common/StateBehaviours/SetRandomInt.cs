/*
 * Sets an int parameter to a random value from min to max on state entry.
 */
using UnityEngine;

namespace Zalvevex.Common.StateBehaviours
{
	public class SetRandomInt : StateMachineBehaviour
	{
		public int min;
		public int max = 1;
		public string propertyName;
		public bool dontRepeat;

		private int _propertyId;

		void OnEnable()
		{
			_propertyId = Animator.StringToHash(propertyName);
		}

		override public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
		{
			// Draws from min to max-1 and replaces a draw equal to the current value with max.
			// With min 0, max 3 and current value 1, a draw of 1 gives 3.
			if (dontRepeat) {
				int propertyValue = animator.GetInteger(_propertyId);
				int randomValue = Random.Range(min, max);
				if (randomValue == propertyValue) {
					randomValue = max;
				}
				animator.SetInteger(_propertyId, randomValue);
			} else {
				animator.SetInteger(_propertyId, Random.Range(min, max + 1));
			}
		}
	}
}
