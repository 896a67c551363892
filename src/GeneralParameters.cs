/*
 * Serializable holder for properGameTricksCount, which defaults to zero.
 */
using System;

namespace Zalvevex
{
	[Serializable]
	public class GeneralParameters
	{
		public int properGameTricksCount = 0;
	}
}
