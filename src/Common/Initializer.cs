/*
 * On Awake, calls Init on every BaseInitializable under this object, including inactive ones.
 */
using UnityEngine;

namespace Zalvevex.Common {
	public class Initializer : MonoBehaviour {
		
		public void Awake () {
			var initializables = GetComponentsInChildren<BaseInitializable> ( true );
			foreach ( var init in initializables )
				init.Init ();
		}

	}
}
