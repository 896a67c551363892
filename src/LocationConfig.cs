/*
 * Serializable list of locations plus the id named as the default.
 */
using System;
using System.Collections.Generic;

namespace Zalvevex
{
	[Serializable]
	public class LocationConfig
	{
		public List<Location> locations;
		public string defaultLocationId;
	}
}
