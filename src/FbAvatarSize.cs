namespace Zalvevex
{
	/// <summary>
	/// The picture type asked of the Graph API for Facebook profile photos; the name is sent.
	/// </summary>
	public enum FbAvatarSize
	{
		square
	}
}
