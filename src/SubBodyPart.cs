/*
 * Values NONE (0), LEFT (1) and RIGHT (2); an unset field reads as NONE.
 */
namespace Zalvevex
{
	public enum SubBodyPart
	{
		NONE,
		LEFT,
		RIGHT
	}
}
