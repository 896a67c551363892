namespace Zalvevex
{
	/// <summary>
	/// The part of the kicker's body that touches the ball.
	/// </summary>
	public enum BodyPart
	{
		Foot,
		Knee,
		Chest,
		Shoulder,
		Head,
		Neck
	}
}
