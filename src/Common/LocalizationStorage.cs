using UnityEngine;
using System.Collections.Generic;

namespace Zalvevex.Common {
	/// <summary>
	/// Class that holds the localization data.
	/// </summary>
	public class LocalizationStorage : ScriptableObject {
		/// <summary>
		/// Localizations for specified codes.
		/// </summary>
		public List<LocalizationElement> localizations;
	}
}
