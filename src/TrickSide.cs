namespace Zalvevex
{
	/// <summary>
	/// The side a trick is played on. Center is 0: a trick taken with both buttons at once, which
	/// KickerController passes to the animator as side 0.
	/// </summary>
	public enum TrickSide
	{
		Center,
		Left,
		Right
	}
}
