namespace Zalvevex
{
	/// <summary>
	/// Why a trick was missed. MissingTap is a tap that came before the bounce window opened.
	/// </summary>
	public enum FailReason
	{
		EarlyTap,
		LateTap,
		MissingTap,
		EarlyHold,
		LateHold,
		EarlyRelease,
		LateRelease,
		WrongInput
	}
}
