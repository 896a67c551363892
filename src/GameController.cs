/*
 * Builds and drives the game's Entitas system tree from one MonoBehaviour. On Start it creates a
 * root feature and adds the feature groups below in a fixed order. It then injects Zenject
 * dependencies into the whole tree, runs Initialize, and calls Execute once per frame from a
 * coroutine. The order of the Add calls is the order systems initialize and execute in, so moving
 * a group changes when it runs relative to the others. A restart tears the tree down, replaces the
 * container and the shared contexts, and reloads the main scene.
 */
using System.Collections;
using DG.Tweening;
using Entitas;
using MyNamespace;
using Zalvevex.Ads;
using Zalvevex.AR;
using Zalvevex.Awards;
using Zalvevex.BlurredBackground;
using Zalvevex.Common;
using Zalvevex.FreeAwards;
using Zalvevex.Matches;
using Zalvevex.Migration;
using Zalvevex.Network;
using Zalvevex.Onboarding;
using Zalvevex.Onboarding.GameplayTutorial;
using Zalvevex.PersistentNetwork;
using Zalvevex.SocialSystems;
using Zalvevex.SocialSystems.Facebook;
using Zalvevex.Stats;
using Zalvevex.Stats.TrickHistory;
using Zalvevex.TalkingHead;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Zalvevex
{
	/// <summary>
	/// Feature whose whole subtree can be injected by one call; groups below that derive from it
	/// get their nested systems injected, groups that derive from plain Feature do not.
	/// </summary>
	public class InjectableFeature : Feature
	{
		/// <summary>
		/// Unnamed form, used for the empty placeholder root installed during a restart.
		/// </summary>
		public InjectableFeature()
		{
		}

		public InjectableFeature(string name) : base(name)
		{
		}

		/// <summary>
		/// Injects this feature itself, then walks the four Entitas system lists it inherits; a
		/// system implementing several system interfaces sits in several lists and is injected once
		/// per list.
		/// </summary>
		public void IncjectSelfAndChildren(DiContainer container)
		{
			container.Inject(this);
			InjectInChilndren(_cleanupSystems, container);
			InjectInChilndren(_executeSystems, container);
			InjectInChilndren(_initializeSystems, container);
			InjectInChilndren(_tearDownSystems, container);
		}

		/// <summary>
		/// Nested InjectableFeatures recurse to any depth. Any other entry, a plain Feature
		/// included, has only its own members injected and its children are not visited. For
		/// example, NetworkSystem itself is injected but InitNetworkStatusSystem inside it is not.
		/// </summary>
		private void InjectInChilndren(IEnumerable collection, DiContainer container)
		{
			foreach (var system in collection)
			{
				var feature = system as InjectableFeature;
				if (feature != null)
				{
					feature.IncjectSelfAndChildren(container);
				}
				else
				{
					container.Inject(system);
				}
			}
		}
	}

	public class PersistentNetworkSystem : InjectableFeature
	{
		public PersistentNetworkSystem(Contexts contexts) : base("PersistentNetworkSystem")
		{
			Add(new MetaPersistentNetworkSystem(contexts));
			Add(new UIPersistentNetworkSystem(contexts));
		}
	}

	public class MigrationSystem : InjectableFeature
	{
		public MigrationSystem(Contexts contexts, GameConfig config)
		{
			Add(new CheckFirstSessionSystem(contexts));
			Add(new RunMigrationsSystem(contexts));
			Add(new UpdateVersionSystem());
		}
	}

	/// <summary>
	/// Derives from plain Feature, so the tree walk passes only this feature object to Inject and
	/// never reaches its four systems.
	/// </summary>
	public class NetworkSystem : Feature
	{
		public NetworkSystem(Contexts contexts) : base("Network")
		{
			Add(new InitNetworkStatusSystem(contexts));
			Add(new NotifyNetworkStatusListenerSystem(contexts));
			Add(new NotifyPoorNetworkListenerSystem(contexts));
			Add(new NotifyLostNetworkSystem(contexts));
		}
	}

	public class GameVersionSystem : InjectableFeature
	{
		public GameVersionSystem(Contexts contexts, GameConfig config) : base("Check Version System")
		{
			Add(new CheckVersionSystem(contexts));
			Add(new ShowOutdatedVersionPopupSystem(contexts));
		}
	}

	/// <summary>
	/// The ten systems run in this order each frame: MuteMusicSystem runs before OpenAdPanelSystem,
	/// and HandleAdEndSystem runs before UnmuteMusicSystem. Reordering changes which of them acts
	/// first within a frame.
	/// </summary>
	public class AdsSystem : InjectableFeature
	{
		public AdsSystem(Contexts contexts, GameConfig config)
		{
			Add(new NotifyRoundFinishedSystem(contexts));
			Add(new UpdateBlockInterstitialAdSystem(contexts));
			Add(new ResetRecentlyWatchedRewardedAdSystem(contexts));
			Add(new ShowInterstitialSystem(contexts));
			Add(new MuteMusicSystem(contexts));
			Add(new OpenAdPanelSystem(contexts));
			Add(new HandleAdEndSystem(contexts));
			Add(new UnmuteMusicSystem(contexts));
			Add(new CloseAdPanelSystem(contexts));
			Add(new ConsumeAdStartEventsSystem(contexts));
		}
	}

	public class InAppSystem : Feature
	{
		public InAppSystem(Contexts contexts, GameConfig config) : base("InAppSystem")
		{
			Add(new HandleCurrencyInAppSystem(contexts, config));
		}
	}

	public class GameStateSystem : InjectableFeature
	{
		public GameStateSystem(Contexts contexts, GameConfig config) : base("GameMode")
		{
			Add(new InitGameStateSystem(contexts));
			Add(new HandleGameStateChangeRequest(contexts));
			Add(new NotifyGameStateListenersSystem(contexts));
		}
	}

	public class ARSystems : Feature
	{
		public ARSystems(Contexts contexts)
		{
			Add(new ARSystem(contexts));
			Add(new ARUISystem(contexts));
		}
	}

	/// <summary>
	/// Initialize-only system added directly to the root. It keeps nothing from its constructor
	/// arguments and only calls Init on the AppearanceManager singleton, at its place in the root's
	/// initialize order.
	/// </summary>
	public class AppearanceSystem : IInitializeSystem
	{
		public AppearanceSystem(Contexts contexts, GameConfig config) { }

		public void Initialize()
		{
			Manager<AppearanceManager>.Instance.Init();
		}
	}

	public class ReviveSystem : InjectableFeature
	{
		public ReviveSystem(Contexts contexts, GameConfig config) : base("ReviveSystems")
		{
			Add(new InitReviveSystem(contexts));
			Add(new DisplayReviveModalSystem(contexts, config));
			Add(new HandleReviveAdRequestSystem(contexts));
			Add(new HandleReviveHcPurchaseSystem(contexts, config));
			Add(new ConfirmReviveSystem(contexts, config));
			Add(new RejectReviveSystem(contexts));
			Add(new ReviveWaitForUserInputSystem(contexts));
			Add(new ConsumeReviveSystem(contexts));
			Add(new ResetReviveStateSystem(contexts));
			Add(new ReviveUISystem(contexts, config));
			Add(new NotifyReviveListenersSystem(contexts));
		}
	}

	public class TrickSystem : InjectableFeature
	{
		public TrickSystem(Contexts contexts, GameConfig config) : base("TrickSystems")
		{
			Add(new TricksCoreSystem(contexts, config));
			Add(new TricksUISystem(contexts, config));
		}
	}

	public class LastRoundInfoSystem : InjectableFeature
	{
		public LastRoundInfoSystem(Contexts contexts, GameConfig config) : base("Last Round Info System System")
		{
			Add(new UpdateWasLastRoundOnboardingSystem(contexts));
		}
	}

	public class OnboardingSystem : InjectableFeature
	{
		public OnboardingSystem(Contexts contexts, GameConfig config) : base("Onboarding System")
		{
			Add(new InitOnboardingStateSystem(contexts));
			Add(new GameplayTutorialSystem(contexts, config));
			Add(new CollectExpTutorialSystem(contexts, config));
			Add(new StallTrickTutorialSystem(contexts, config));
			Add(new PowerupTutorialSystem(contexts, config));
			Add(new NewTrickTutorialSystem(contexts, config));
			Add(new SaveOnboardingStateSystem(contexts));
		}
	}

	public class ExperienceSystem : InjectableFeature
	{
		public ExperienceSystem(Contexts contexts, GameConfig config) : base("Experience systems")
		{
			Add(new AddExperienceForRoundSystem(contexts, config));
			Add(new ExperienceBuffSystem(contexts));
			Add(new UpdateExperienceSystem(contexts));
			Add(new LevelUpSystem(contexts, config));
		}
	}

	public class AwardSystems : InjectableFeature
	{
		public AwardSystems(Contexts contexts, GameConfig config) : base("AwardSystems")
		{
			Add(new AwardSCAfterEndlessRoundSystem(contexts, config));
			Add(new AddDoubledCoinsSystem(contexts));
			Add(new HandleDoubleCoinsAdRequestSystem(contexts));
			Add(new AwardsUISystem(contexts, config));
		}
	}

	public class FreeAwardsSystem : InjectableFeature
	{
		public FreeAwardsSystem(Contexts contexts, GameConfig config) : base("Free Awards System")
		{
			Add(new FreeAwardsCoreSystem(contexts, config));
			Add(new FreeAwardsUISystem(contexts, config));
		}
	}

	public class EndlessModeSystem : InjectableFeature
	{
		public EndlessModeSystem(Contexts contexts, GameConfig config) : base("EndlessMode")
		{
			Add(new EnterEndlessModeSystem(contexts));
			Add(new ExitEndlessModeSystem(contexts));
			Add(new EndlessModeUISystem(contexts, config));
			Add(new UpdateHighscoreAfterRoundSystem(contexts));
		}
	}

	public class RateUsSystem : InjectableFeature
	{
		public RateUsSystem(Contexts contexts, GameConfig config) : base("Rate Us System")
		{
			Add(new RateUsCoreSystem(contexts, config));
			Add(new RateUsUISystem(contexts, config));
		}
	}

	public class SocialSystem : InjectableFeature
	{
		public SocialSystem(Contexts contexts, GameConfig config) : base("SocialSystem")
		{
			Add(new InitSocialSystem(contexts));
			Add(new RequestFriendsListUpdateOnLoggedInSystem(contexts));
			Add(new UpdateFriendsListSystem(contexts));
			Add(new RequestFriendsListUpdateOnRoundEndSystem(contexts));
			Add(new SocialUiSystem(contexts));
			Add(new LogOutOnDeviceSyncSystem(contexts));
		}
	}

	public class MenuSwitcherSystem : Feature
	{
		public MenuSwitcherSystem(Contexts contexts, GameConfig config) : base("Menu Switcher System")
		{
			Add(new SwitchMainMenuPanelSystem(contexts, config));
			Add(new UnblockInterstitialAdOnMainMenuSwitchSystem(contexts, config));
			Add(new ScrollShopPanelSystem(contexts, config));
		}
	}

	public class UpdatePanelsSystem : InjectableFeature
	{
		public UpdatePanelsSystem(Contexts contexts, GameConfig config) : base("Update Panels System")
		{
			Add(new TriggerPanelsUpdateSystem(contexts, config));
		}
	}

	/// <summary>
	/// Plain Feature, so InitializeBaseInitializableSystem inside it is not injected by the tree
	/// walk.
	/// </summary>
	public class InitScriptsSystem : Feature
	{
		public InitScriptsSystem(Contexts contexts, GameConfig gameConfig)
		{
			Add(new InitializeBaseInitializableSystem());
		}
	}

	public class DailyRewardsSystem : InjectableFeature
	{
		public DailyRewardsSystem(Contexts contexts, GameConfig config) : base("DailyRewards System")
		{
			Add(new DailyRewardsUISystem(contexts, config));
		}
	}

	public class MatchesSystem : InjectableFeature
	{
		public MatchesSystem(Contexts contexts, GameConfig config) : base("Matches")
		{
			Add(new MatchesUiSystem(contexts, config));
			Add(new MatchesCoreSystem(contexts));
		}
	}

	public class TeamsSystem : InjectableFeature
	{
		public TeamsSystem(Contexts contexts, GameConfig config)
		{
			Add(new RefreshTeamViewSystem(contexts));
			Add(new TeamJoinRewardStartSystem(contexts));
			Add(new TeamJoinRewardGiveSystem(contexts, config));
			Add(new TeamJoinShowRewardViewSystem(contexts));
		}
	}

	public class TalkingHeadSystem : Feature
	{
		public TalkingHeadSystem(Contexts contexts, GameConfig config) : base("TalkingHead System")
		{
			Add(new ShowRoundStartMessageSystem(contexts));
		}
	}

	public class BlurredBackgroundSystem : Feature
	{
		public BlurredBackgroundSystem(Contexts contexts, GameConfig config)
		{
			Add(new GenerateImageSystem(contexts));
			Add(new RefreshBlurredImagesSystem(contexts));
		}
	}

	public class StatsSystem : InjectableFeature
	{
		public StatsSystem(Contexts contexts, GameConfig config) : base("StatsSystem")
		{
			Add(new InitStatsManager(contexts, config));
			Add(new InitPlayerTotalRoundsCounterSystem(contexts));
			Add(new CollectRoundDurationSystem(contexts));
			Add(new CollectTrickHistorySystem(contexts));
			Add(new CollectLastFailReasonSystem(contexts));
			Add(new UpdatePlayerTotalRoundsCounterSystem(contexts));
			Add(new SavePlayerTotalRoundsCounterSystem(contexts));
		}
	}

	/// <summary>
	/// Scene entry point for the system tree; as an IGameRestart it can also rebuild the game by
	/// reloading the scene.
	/// </summary>
	public class GameController : MonoBehaviour, IGameRestart
	{
		/// <summary>
		/// Set by Zenject before Start reads them; Zenject writes readonly fields through
		/// reflection.
		/// </summary>
		[Inject] readonly GameConfig _config;
		[Inject] readonly Contexts _contexts;
		/// <summary>
		/// Not readonly because a restart replaces it with a fresh container.
		/// </summary>
		[Inject] DiContainer _container;

		/// <summary>
		/// UpdateCoroutine reads this field on every pass, so replacing it changes what executes
		/// from the next frame on.
		/// </summary>
		InjectableFeature _systems;

		void Start()
		{
			// Fixed seed, so UnityEngine.Random gives the same sequence on every launch.
			Random.InitState(44);
			// The root must exist before CreateSystems adds to it, and every group must be added
			// before the injection walk, or late additions would miss injection.
			CreateSystemRoot();
			CreateSystems(_contexts, _config);
			InitializeSystems();

			// The per-frame loop starts only after Initialize has finished for the whole tree.
			StartCoroutine(UpdateCoroutine());
		}

		void CreateSystemRoot()
		{
			_systems = new InjectableFeature("Root system");
		}

		/// <summary>
		/// Root order is both initialize and execute order. Groups added here, such as
		/// RemoteSettingsSystem, RoundStateSystem and CurrencySystem, are injected deeply or
		/// shallowly according to whether they derive from InjectableFeature.
		/// </summary>
		void CreateSystems(Contexts contexts, GameConfig gameConfig)
		{
		
			_systems.Add(new PersistentNetworkSystem(contexts));
			_systems.Add(new MigrationSystem(contexts, gameConfig));
			_systems.Add(new NetworkSystem(contexts));
			_systems.Add(new GameVersionSystem(contexts, gameConfig));
			_systems.Add(new RemoteSettingsSystem(contexts, gameConfig));
		
			_systems.Add(new AdsSystem(contexts, gameConfig));
			_systems.Add(new InAppSystem(contexts, gameConfig));

			_systems.Add(new GameStateSystem(contexts, gameConfig));
			_systems.Add(new RoundStateSystem(contexts, gameConfig));
			_systems.Add(new ARSystems(contexts));
		
			_systems.Add(new AppearanceSystem(contexts, gameConfig));
			_systems.Add(new ReviveSystem(contexts, gameConfig));
			_systems.Add(new TrickSystem(contexts, gameConfig));
			_systems.Add(new LastRoundInfoSystem(contexts, gameConfig));
			_systems.Add(new OnboardingSystem(contexts, gameConfig));

			_systems.Add(new ExperienceSystem(contexts, gameConfig));

			_systems.Add(new AwardSystems(contexts, gameConfig));
			_systems.Add(new FreeAwardsSystem(contexts, gameConfig));

			_systems.Add(new EndlessModeSystem(contexts, gameConfig));

			_systems.Add(new RateUsSystem(contexts, gameConfig));

			_systems.Add(new SocialSystem(contexts, gameConfig));
		
			_systems.Add(new MenuSwitcherSystem(contexts, gameConfig));
			_systems.Add(new UpdatePanelsSystem(contexts, gameConfig));
			_systems.Add(new InitScriptsSystem(contexts,gameConfig));
			_systems.Add(new DailyRewardsSystem(contexts, gameConfig));

			_systems.Add(new MatchesSystem(contexts, gameConfig));
		    _systems.Add(new TeamsSystem(contexts,gameConfig));

			_systems.Add(new TalkingHeadSystem(contexts, gameConfig));

			_systems.Add(new BlurredBackgroundSystem(contexts, gameConfig));
	
			_systems.Add(new StatsSystem(contexts, gameConfig));
			_systems.Add(new InitialOfferSystem(contexts, gameConfig));

			_systems.Add(new CurrencySystem(contexts, gameConfig));
			_systems.Add(new LockSocialPanelSystem(contexts, gameConfig));

			_systems.Add(new NotificationSystem(contexts, gameConfig));
			_systems.Add(new AnalyticsSystem(contexts, gameConfig));
		
			_systems.Add(new TreasureDataSystem(contexts, gameConfig));
		    _systems.Add(new SaveSystem(contexts,gameConfig));
			_systems.Add(new DestroySystem(contexts, gameConfig));
			// Added last, so within a frame it executes after every other group.
			_systems.Add(new RestartGameSystem(contexts));
		}

		void InitializeSystems()
		{
			// Injection runs before Initialize so injected members are already set when initialize
			// systems run.
			_systems.IncjectSelfAndChildren(_container);
			_systems.Initialize();
		}

		/// <summary>
		/// One Execute per frame; the loop ends only when Unity stops the coroutine, for example
		/// when the scene load destroys this object.
		/// </summary>
		IEnumerator UpdateCoroutine()
		{
			while (true)
			{
				_systems.Execute();
				yield return null;
			}
		}
	
		public void OnGameRestart()
		{
			// Unity refuses to start a coroutine on an inactive GameObject, so in that case the
			// restart request is dropped.
			if(gameObject.activeInHierarchy)
				StartCoroutine(RestartGameCoroutine());
		}
	
		IEnumerator RestartGameCoroutine()
		{
			// Waits a frame so teardown does not run inside the call that asked for the restart,
			// which may be a system in the middle of Execute.
			yield return null;
			// Reactive systems stop collecting first, so the teardown and the later context reset
			// feed them no new changes.
			_systems.DeactivateReactiveSystems();
			_systems.TearDown();
			// The empty placeholder keeps the running UpdateCoroutine's Execute call harmless
			// until the scene unloads.
			_systems = new InjectableFeature();
			// All bindings of the old container are dropped before it is replaced; the Contexts
			// held in _contexts is reset in place rather than swapped.
			_container.UnbindAll();
			_container = new DiContainer();
			_contexts.Reset();
			// Code that reads Contexts.sharedInstance after this point gets new, empty contexts.
			Contexts.sharedInstance = new Contexts();
			// Another frame passes between the reset and the scene load.
			yield return null;
			// Loads in the default single mode, so the current scene, this object included, is
			// unloaded.
			SceneManager.LoadSceneAsync("MainScene");
		}
	}
}
