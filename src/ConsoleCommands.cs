/*
 * Exposes static debug commands to an in-game console, each forwarding straight to a game manager
 * to change progression, language, tricks, save data, Facebook login or daily rewards. Start
 * registers every [CommandHandler] method of this type in one call, so the commands exist only
 * once the component has started.
 */
using UnityEngine;
using System.Linq;
using Opencoding.CommandHandlerSystem;
using Zalvevex.Common;


namespace Zalvevex {
	public class ConsoleCommands:MonoBehaviour {
		// Use this for initialization
		void Start () {
			CommandHandlers.RegisterCommandHandlers(typeof(ConsoleCommands));
		}

		[CommandHandler] 
		public static void LevelUpTo(int level) {
			// The loop bound is read once, so LevelUpTo(5) from level 3 runs twice, and a target
			// at or below the current level does nothing. Each pass adds one point more than the
			// gap to PointsForNextLevel before calling LevelUp.
			for (int i = ExperienceManager.Level; i < level; i++) {
				int requiredPoints = ExperienceManager.PointsForNextLevel() - ExperienceManager.Points;
				ExperienceManager.AddExperience(requiredPoints + 1, false);
				ExperienceManager.LevelUp();
			}
		}

		[CommandHandler]
		public static void UnlockStage(int stageNum) 
		{
			// Completes stages 1 to stageNum-1 and leaves stageNum itself untouched. Stages that
			// are already completed are skipped, so their unlock tricks are not granted again.
			for (int i = 1; i < stageNum; i++) {
				if (CampaignMode.Stages.IsCompleted(i))
					continue;
				CampaignMode.Stages.SetCompleted(i);
				TrickItem trick = CampaignMode.StageScripts.Find(s => s.stageNumber == i).UnlocksTrick;
				if (trick != null)  trick.SetOwned(true);
			}
		}

		[CommandHandler]
		public static void ForceLanguage(LocalizationManager.Language language) {
			LocalizationManager.CurrentLanguage = language;
		}

		[CommandHandler]
		public static void SystemLanguage() {
			LocalizationManager.CurrentLanguage = LocalizationManager.Language.None;
		}

		[CommandHandler]
		public static void AddAwardsPack() {
			AwardsPack pack = new AwardsPack("from console");

			ShrekinhioAlertManager.Instance.PushAlert(pack);
		}

		[CommandHandler]
		public static void AddTrick(string trickId) {
			// First throws InvalidOperationException if the id has no items; otherwise only the
			// first item is awarded, through the alert queue.
			ShrekinhioAlertManager.Instance.EnqueueAlert(
				new TrickAward(TrickConfig.GetItemsForTrick(trickId).First(), "from console")
				);
		}

		[CommandHandler]
		public static void AddAllTricks() {

			foreach (var trick in TrickConfig.Instance.Items)
				trick.SetOwned(true);
		}

		[CommandHandler]
		public static void ResetGame() {
			PersistentStorage.Clear();
		}

		[CommandHandler]
		public static void Save() {
			PersistentStorage.Save();
		}

		[CommandHandler]
		public static void Load(bool isSync) {
			PersistentStorage.Load( isSync );
		}

		[CommandHandler]
		public static void FbInit() {
			(Manager<FacebookManager>.Instance).Init();
		}

		[CommandHandler]
		public static void FbLogin() {
			Manager<FacebookManager>.Instance.Login(null);
		}

		[CommandHandler]
		public static void LevelUpAlert() {
			ShrekinhioAlertManager.Instance.EnqueueAlert(new LevelUpAlert(10));
			}

		[CommandHandler]
		public static void DeleteCloud() {
		}

		[CommandHandler]
		public static void DailyRewardsReset() {
			Manager<DailyRewardsManager>.Instance.ResetRewards();
		}
		[CommandHandler]
		public static void DailyRewardsForce() {
			Manager<DailyRewardsManager>.Instance.ForceReward();
		}
		[CommandHandler]
		public static void DailyRewardsSetDelay(int seconds) {
			Manager<DailyRewardsManager>.Instance.SetDelay(seconds);
		}
	}
}
