using System;
using UnityEngine;

namespace Zalvevex
{
	/// <summary>
	/// The cloud copy of the saves. Synced is raised after a sync has brought another device's saves
	/// in, so that listeners read the user and team again. No sync in the game raises it.
	/// </summary>
	public static class CloudSaveManager
	{
		public static event Action Synced = delegate { };

		/// <summary>
		/// A new play session starts without the listeners of the objects of the last one.
		/// </summary>
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
		private static void ResetListeners()
		{
			Synced = delegate { };
		}
	}
}
