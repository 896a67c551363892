/*
 * Accumulates per-trick statistics and reports the totals to the user service. Initialize
 * registers the data with persistent storage, whose callback replaces _data, and then subscribes
 * to trick and mode-change events. Each trick event updates the entry for the trick in
 * TrickManager.CurrentState.
 */
using Zalvevex.Common;
using Zalvevex.Http;
using UnityEngine;

namespace Zalvevex {
	public class StatsManager : Manager<StatsManager> {
		const string SaveKey = "elmevex.statsData";
		
		StatsData _data;
		
		public static StatsData Data { get { return Instance._data; } }

		protected override void Initialize ()
		{
			//Load save data and observe changes
			PersistentStorage.RegisterObject(SaveKey, ref _data, (StatsData obj) => { _data = obj; });
			//Observe trick events from RoundManager
			RoundManager.TrickMade.Add(HandleTrickMade);
			RoundManager.TrickMissed.Add(HandleTrickMissed);
			//Observe game mode changes
			GameModeManager.ModeChanged += GameModeManager_ModeChanged;

			// Runs after registration so that the registered data object has an entry for every
			// defined trick.
			_data.Init ();
		}

		void GameModeManager_ModeChanged (GameMode prev, GameMode next)
		{
			// Totals are sent only when leaving an endless or campaign mode.
			if (prev is EndlessMode || prev is CampaignMode) {
				SendStatsUpdate();
			}
		}

		void SendStatsUpdate ()
		{
			int totalAccuracy;
			int totalPerfectRatio;
			_data.GetTotalStats (out totalAccuracy, out totalPerfectRatio);
			Manager<UserService>.Instance.SetKickStats (totalAccuracy, totalPerfectRatio, (string err, User res) => {
			});
		}

		void HandleTrickMissed(FailReason reason)
		{
			StatsData.TrickEntry stats = _data.GetTrickStats (TrickManager.CurrentState.Definition.Id);
			stats.failCount++;
		}

		void HandleTrickMade(RoundManager.TrickMadeData data)
		{
			StatsData.TrickEntry stats = _data.GetTrickStats (TrickManager.CurrentState.Definition.Id);
			stats.pointsScored += data.points;
			stats.tricksMade++;
			// Only a Perfect score increments perfectCount; every made trick still counts in
			// tricksMade and adds its points.
			if (data.score == TrickScore.Perfect) {
				stats.perfectCount++;
			}
		}

	}
}
