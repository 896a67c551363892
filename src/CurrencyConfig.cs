/*
 * Serializable list of ScPack entries; GetScPackById returns the first pack whose id matches and
 * throws when no pack matches.
 */
using System;
using System.Collections.Generic;

namespace Zalvevex
{
	[Serializable]
	public class CurrencyConfig
	{
		public List<ScPack> scPacks;

		public ScPack GetScPackById(int id)
		{
			foreach (var pack in scPacks)
			{
				if (pack.id == id)
				{
					return pack;
				}
			}

			throw new Exception("Pack with " + id + " not found");
		}
	}
}
