/*
 * Two values, Enter (0) and Exit (1); serialized fields store these numbers.
 */
namespace Zalvevex.Common.StateBehaviours
{
	public enum StateAction
	{
		Enter,
		Exit
	}
}
