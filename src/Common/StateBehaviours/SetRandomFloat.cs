/*
 * Each time its state is entered, sets a float parameter to a random value between min and max,
 * with both ends included.
 */
using UnityEngine;

namespace Zalvevex.Common.StateBehaviours
{
	public class SetRandomFloat : StateMachineBehaviour
	{
		public float min;
		public float max = 1;
		public string propertyName;

		private int _propertyId;

		private void OnEnable()
		{
			_propertyId = Animator.StringToHash(propertyName);
		}

		override public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
		{
			animator.SetFloat(_propertyId, Random.Range(min, max));
		}
	}
}
