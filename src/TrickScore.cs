/*
 * Values Perfect (0) and Okay (1); an unset field reads as Perfect.
 */
namespace Zalvevex
{
	public enum TrickScore
	{
		Perfect,
		Okay
	}
}
