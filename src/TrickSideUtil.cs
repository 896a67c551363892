/*
 * An extension method that swaps Left and Right; Center, and any other value, maps to Center.
 */
using UnityEngine;

namespace Zalvevex
{
	/// <summary>
	/// Trick side utility.
	/// </summary>
	public static class TrickSideUtil
	{
		public static TrickSide Mirrored(this TrickSide trickSide)
		{
			switch(trickSide)
			{
			case TrickSide.Right:
				return TrickSide.Left;
			case TrickSide.Left:
				return TrickSide.Right;			
			default:
				return TrickSide.Center;
			}
		}
	}
}
