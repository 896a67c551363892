/*
 * Turns game events into Game Center achievements and a best-score leaderboard entry. Initialize
 * subscribes to level-ups, frenzy increases and round start and finish, so events raised before it
 * runs are not seen. At round start the stored high score is captured. During an Endless round,
 * frenzy multipliers are buffered in a list. One second after a qualifying round ends, the
 * buffered achievements are completed and any new best score is reported.
 */
using System.Collections.Generic;
using Zalvevex.Common;

namespace Zalvevex
{
	/// <summary>
	/// Reports achievements for leveling up and frenzies, and the best score
	/// </summary>
	public class GameCenterController : Zalvevex.Common.Manager<GameCenterController>
	{
		public const string BEST_SCORE_LEADERBOARD = "best_score";
		public const string TOTAL_SCORE_LEADERBOARD = "total_score";
		public const string MOST_TRICKS_LEADERBOARD = "most_tricks";
		public const string BEST_STYLE_LEADERBOARD = "best_style";

		private List<int> _frenzyCache;
		private int _highScoreAtStart;

		protected override void Initialize ()
		{
			_frenzyCache = new List<int> (10);
			ExperienceManager.LeveledUp += OnLevelUp;
			FocusManager.FrenzyLevelIncreased.Add (OnFrenzyLevelChanged);
			RoundManager.Finished.Add (OnRoundFinished);
			// The result panel saves the new high score as the round finishes, so a best score is
			// judged against the high score the round started with.
			RoundManager.Started.Add (() => _highScoreAtStart = (int)Manager<UserManager>.Instance.HighScore);
		}

		private void OnLevelUp(LevelUpData data)
		{
			// Only multiples of five count: level 10 completes "Level10", while level 7 completes
			// nothing.
			if (data.newLevel >= 5 && data.newLevel % 5 == 0) {
				Manager<GameCenterManager>.Instance.CompleteAchievement ("Level" + data.newLevel);
			}
		}

		private void OnFrenzyLevelChanged()
		{
			// Multipliers above 64 are skipped. If the same multiplier is reached twice in a
			// round, it is stored twice and later completed twice.
			if (FocusManager.IsFrenzy 
			    && GameModeManager.CurrentMode is EndlessMode
			    && FocusManager.FrenzyMultiplier <= 64) 
			{
				_frenzyCache.Add (FocusManager.FrenzyMultiplier);
			}
		}

		private void OnRoundFinished()
		{
			// This only schedules the work. The same score test is repeated after the one-second
			// delay, because the frenzy cache alone can trigger this call.
			if (((int)RoundManager.Score > _highScoreAtStart
			    && GameModeManager.CurrentMode is EndlessMode)
			    || _frenzyCache.Count > 0) 
			{
				Timer.InvokeDelayed(1.0f, CompleteRoundFinished);
			}
		}

		private void CompleteRoundFinished()
		{
			if (((int)RoundManager.Score > _highScoreAtStart
			    && GameModeManager.CurrentMode is EndlessMode)) 
			{
				Manager<GameCenterManager>.Instance.ReportScore ((int)RoundManager.Score, BEST_SCORE_LEADERBOARD);
			}
			// Clearing the cache keeps the multipliers from being completed again in the next
			// round.
			if (_frenzyCache.Count > 0) {
				for (int i = 0; i < _frenzyCache.Count; i++) {
					Manager<GameCenterManager>.Instance.CompleteAchievement ("Frenzy" + _frenzyCache [i]);
				}
				_frenzyCache.Clear ();
			}
		}
	}	
}
