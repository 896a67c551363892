/*
 * Builds a buff from a type and a parameter, which becomes that buff's Value (bonus factor, chance
 * or duration factor); PointBuff gets bonus 1, and unlisted types return null.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex{
	public class BuffFactory{

		public static BuffBase Create(BuffEntry entry){
			return Create(entry.buff, entry.param);
		}

		public static BuffBase Create(BuffType buffType, float param){
			switch(buffType){
				case BuffType.Coin:
					return new CoinBuff(param);
				case BuffType.Exp:
					return new ExpBuff(param);
				case BuffType.Point:
					return new PointBuff(param);
				case BuffType.Frenzy:
					return new FrenzyBuff(param);
				default:
					return null;
			}
		}
	}
}
