/*
 * Serializable network timeout and retry count, both defaulting to zero.
 */
using System;

namespace Zalvevex
{
	[Serializable]
	public class NetworkConfig
	{
		public float timeout = 0;
		public int retryCount = 0;
	}
}
