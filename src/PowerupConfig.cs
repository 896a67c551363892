/*
 * Serializable powerup packs, each tying a pack id and a powerup id to an amount and an scPrice.
 */
using System;
using System.Collections.Generic;

namespace Zalvevex
{
	[Serializable]
	public class PowerupConfig
	{
		public List<PowerupPack> powerupPacks;
	}

	[Serializable]
	public class PowerupPack
	{
		public int packId;
		public string powerupId;
		public int amount;
		public int scPrice;
	}
}
