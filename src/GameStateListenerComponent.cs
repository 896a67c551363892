/*
 * Keeps game-state listeners on meta entities and, when the meta context's game state is added,
 * calls every listener with the previous and current state.
 */
using System.Collections.Generic;
using Entitas;
using Entitas.CodeGeneration.Attributes;

namespace Zalvevex {
    [Meta]
    public class GameStateListenerComponent : IComponent {
        /// <summary>
        /// The primary index lets each listener be stored on only one entity.
        /// </summary>
        [PrimaryEntityIndex]
        public IGameStateListener listener;
    }
}

namespace Zalvevex {
	public class NotifyGameStateListenersSystem : ReactiveSystem<MetaEntity> {
		
		Contexts _contexts;
		IGroup<MetaEntity> _listenerGroup;

		public NotifyGameStateListenersSystem(Contexts contexts): base(contexts.meta) {
			_contexts = contexts;
			_listenerGroup = _contexts.meta.GetGroup(MetaMatcher.GameStateListener);
		}

		protected override ICollector<MetaEntity> GetTrigger(IContext<MetaEntity> context) {
			return context.CreateCollector(
                MetaMatcher.GameState.Added());
		}

		protected override bool Filter(MetaEntity entity) {
			// Drops collected entities that lost the game state before this system ran.
			return entity.hasGameState;
		}

		protected override void Execute(List<MetaEntity> entities) {
			var listeners = _listenerGroup.GetEntities();
            // The context's single game state is read instead of the collected entities, so each
            // Execute calls each listener once with the latest previous and current values.
            var gameState = _contexts.meta.gameState;

			foreach (var e in listeners) {
                e.gameStateListener.listener.StateChanged(
                    gameState.previous, gameState.current);
			}
		}
	}
}
