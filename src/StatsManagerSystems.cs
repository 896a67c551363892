/*
 * Startup systems for stats. One initializes the StatsManager singleton, and the other restores
 * the persisted total rounds counter into the unique meta component.
 */
using Entitas;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex {
	public class InitStatsManager : IInitializeSystem {
        Contexts _contexts;
        GameConfig _config;

        public InitStatsManager(Contexts contexts, GameConfig gameConfig) {
            _contexts = contexts;
            _config = gameConfig;
        }
        
        public void Initialize() {
			Manager<StatsManager>.Instance.Init();
        }
    }

    public class InitPlayerTotalRoundsCounterSystem : IInitializeSystem {
        Contexts _contexts;

        public InitPlayerTotalRoundsCounterSystem(Contexts contexts) {
            _contexts = contexts;
        }

        public void Initialize() {
            // Falls through to zero when the key is missing or the stored object reads back null,
            // so the unique counter component is always set after initialization.
            if(PersistentStorage.HasKey("elmevex.playerTotalRoundsCounter")) {
                PlayerTotalRoundsCounterComponent counterComponent = PersistentStorage.GetObject<PlayerTotalRoundsCounterComponent>("elmevex.playerTotalRoundsCounter");
                if(counterComponent != null) {
                    _contexts.meta.ReplacePlayerTotalRoundsCounter(counterComponent.value);
                    return;
                }
            }

            _contexts.meta.ReplacePlayerTotalRoundsCounter(0);
        }
	}
}
