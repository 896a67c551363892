/*
 * A component that only exposes the _modChance value, 0.2 by default.
 */
using UnityEngine;

namespace Zalvevex {
	public class TrickManagerPresetTemplate : MonoBehaviour {
		public float _modChance = 0.2f;
	}
}
