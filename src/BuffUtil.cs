/*
 * Reverse of BuffFactory: recovers the BuffType of a buff by runtime type check, throwing for any
 * other subclass and for null.
 */
using UnityEngine;
using System;
using Zalvevex.Common;

namespace Zalvevex{
	public static class BuffUtil{
		public static BuffType Buff2Type(BuffBase buff){
			if(buff is CoinBuff){
				return BuffType.Coin;
			}else if(buff is ExpBuff){
				return BuffType.Exp;
			}else if(buff is PointBuff){
				return BuffType.Point;
			}else if(buff is FrenzyBuff){
				return BuffType.Frenzy;
			}else{
				throw new Exception("Unkown buff type: " + buff);
			}
		}
	}
}
