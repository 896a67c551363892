/*
 * Reacts to game-state changes in the meta context. When the game enters the main menu from no
 * earlier state or from the gameplay tutorial, it asks the injected ad flow controller to try
 * showing an as-soon-as-possible ad. Changes are skipped while the meta context's
 * interstitial-block flag is set.
 */
using System.Collections.Generic;
using Entitas;
using Zalvevex;
using Zalvevex.Ads;
using Zenject;

namespace Zalvevex.Ads {
    public class ShowAsapAdSystem : ReactiveSystem<MetaEntity> {
        private readonly Contexts _contexts;

        [Inject]
        private readonly AdFlowController _adFlowController;

        public ShowAsapAdSystem(Contexts contexts) : base(contexts.meta) {
            _contexts = contexts;
        }

        protected override ICollector<MetaEntity> GetTrigger(IContext<MetaEntity> context) {
            return context.CreateCollector(MetaMatcher.GameState);
        }

        protected override bool Filter(MetaEntity entity) {
            return entity.hasGameState && !_contexts.meta.flagBlockInterstitialAd;
        }

        protected override void Execute(List<MetaEntity> entities) {
            // Only the first collected entity is examined; any others in the same batch are
            // ignored.
            var e = entities[0];
            if (e.hasGameState) {
                if (e.gameState.previous == GameState.None || e.gameState.previous == GameState.GamePlayTutorial) {
                    if (e.gameState.current == GameState.MainMenu) {
                        _adFlowController.TryToShowAsapAd();
                    }
                }
            }
        }
    }
}
