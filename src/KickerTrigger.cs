/*
 * Tags a transform with a body part and sub part, which KickerController.GetBone looks up.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex {
	public class KickerTrigger : Base {

		public BodyPart bodyPart;
		public SubBodyPart subBodyPart;

	}
}
