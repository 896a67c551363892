namespace Zalvevex
{
	/// <summary>
	/// Levels compare as numbers: a higher value is a better version of the trick.
	/// </summary>
	public enum TrickLevel
	{
		Base,
		Silver,
		Gold
	}
}
