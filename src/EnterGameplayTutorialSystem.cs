/*
 * On entering the gameplay tutorial state, switches the trick manager to the semi-scripted
 * strategy, sets up the tutorial step component in the meta context, then loads the current step's
 * script and records the tutorial as the start state.
 */
using Zalvevex.Common;
using Zenject;

namespace Zalvevex
{
	public class EnterGameplayTutorialSystem : EnterGameStateSystem
	{
		private GameConfig _config;
		private Contexts _contexts;
		private OnboardingService _util;
		private TricksService _tricksService;
		private GameStateService _gameStateSerivce;

		public EnterGameplayTutorialSystem(Contexts contexts, GameConfig config) : base(
			contexts, GameState.GamePlayTutorial)
		{
			_config = config;
			_contexts = contexts;
		}

		/// <summary>
		/// Zenject calls this after construction, so these services are still null inside the
		/// constructor.
		/// </summary>
		[Inject]
		void Inject(OnboardingService util,
			TricksService tricksService,
			GameStateService gameStateService)
		{
			_util = util;
			_tricksService = tricksService;
			_gameStateSerivce = gameStateService;
		}

		protected override void OnEnter(GameState previous)
		{
			Manager<TrickManager>.Instance.Strategy = Manager<SemiScriptedStrategy>.Instance;
			InitGameplayStepComponent();
			_util.LoadCurrentStepScript();
			_gameStateSerivce.SetStartState(GameState.GamePlayTutorial);
		}

		private void InitGameplayStepComponent()
		{
			// This key matches the one SaveGameplayTutorialStepSystem writes, so a saved step is
			// restored.
			if(PersistentStorage.HasKey("elmevex.gameplaytutorial.step")){
				_contexts.meta.CreateEntity().AddComponent(
					MetaComponentsLookup.GameplayTutorialStep,
					PersistentStorage.GetObject<GameplayTutorialStepComponent>("elmevex.gameplaytutorial.step"));
			} else {
				// With no saved step, the first configured step is used; an empty step list makes
				// this index fail.
				string defaultTutorialId = _config.onboardingConfig.gameplaySteps[0].stepId;

				_contexts.meta.ReplaceGameplayTutorialStep(defaultTutorialId);
			}
		}
	}
}
