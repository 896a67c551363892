/*
 * Values Slow (0), Medium (1) and Fast (2); an unset field reads as Slow.
 */
namespace Zalvevex
{
	public enum TrickSpeed
	{
		Slow,
		Medium,
		Fast
	}
}
