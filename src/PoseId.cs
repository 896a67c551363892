namespace Zalvevex
{
	/// <summary>
	/// The kicker's pose, as the animator's poseId parameter numbers it.
	/// </summary>
	public enum PoseId
	{
		Stand,
		OneFoot_Left,
		OneFoot_Right,
		_180_Jump,
		FrontSeat,
		HangSeat,
		BackSeat
	}
}
