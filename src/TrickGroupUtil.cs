/*
 * Sorts a trick into a group by its animator pose id: standing, one-foot and 180 jump poses are
 * Standing, front and hang seats are Sitting, the back seat is Laying, and any other pose falls
 * back to Standing.
 */
using UnityEngine;

namespace Zalvevex
{	
	public static class TrickGroupUtil
	{
		public static TrickGroup GetTrickGroup(TrickDefinition def)
		{
			switch(def.AnimatorParams.poseId)
			{
				case (int)PoseId.Stand:
				case (int)PoseId.OneFoot_Left:
				case (int)PoseId.OneFoot_Right:
				case (int)PoseId._180_Jump:
					return TrickGroup.Standing;
					
				case (int)PoseId.FrontSeat:
				case (int)PoseId.HangSeat:
					return TrickGroup.Sitting;
					
				case (int)PoseId.BackSeat:
					return TrickGroup.Laying;
			}
			
			return TrickGroup.Standing;
		}
	}
}
