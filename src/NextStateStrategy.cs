namespace Zalvevex
{
	/// <summary>
	/// Chooses the trick that follows a trick state (TrickManager.Strategy).
	/// </summary>
	public interface NextStateStrategy
	{
		TrickParameters Evaluate(TrickState fromState);
	}
}
