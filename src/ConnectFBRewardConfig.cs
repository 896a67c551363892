/*
 * Serializable soft and hard currency reward amounts, both defaulting to zero.
 */
using System;

namespace Zalvevex
{
	[Serializable]
	public class ConnectFBRewardConfig
	{
		public int softCurrency = 0;
		public int hardCurrency = 0;
	}
}
