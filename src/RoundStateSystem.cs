/*
 * Groups the round-state systems into one Entitas Feature named RoundSystem; the Feature runs its
 * child systems in the order they are added here.
 */
using Entitas;
using Zalvevex.Round;
using Entitas.CodeGeneration.Attributes;

namespace Zalvevex
{
	public class RoundStateSystem : Feature
	{
		public RoundStateSystem(Contexts contexts, GameConfig config) : base("RoundSystem")
		{
			// The initializers come first, then request handling, round start and input changes,
			// then the two queue flushes, and the listener notification runs last.
			Add(new InitRoundStateSystem(contexts));
			Add(new InitRoundStartedEventQueueSystem(contexts));
			Add(new InitRoundFinishedEventQueueSystem(contexts));
			Add(new HandleRoundStartRequestSystem(contexts));
			Add(new BeginRoundSystem(contexts));
			Add(new ChangeInputOnRoundStateChangedSystem(contexts));
			Add(new AddInputBlockSystem(contexts));
			Add(new FlushRoundStartEventQueueSystem(contexts));
			Add(new FlushRoundFinishedQueueSystem(contexts));
			Add(new NotifyRoundStateListenerSystem(contexts));
		}
	}
}
