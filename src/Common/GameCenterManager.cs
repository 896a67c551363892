using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Game Center through the engine's Social API: signs the local user in on start, then
    /// reports achievements and scores and opens the windows.
    /// </summary>
    public class GameCenterManager : Manager<GameCenterManager>
    {
        protected override void Initialize()
        {
            base.Initialize();
            Social.localUser.Authenticate(success => { });
        }

        public void CompleteAchievement(string achievementId)
        {
            Social.ReportProgress(achievementId, 100.0, success => { });
        }

        public void ReportScore(int score, string leaderboardId)
        {
            Social.ReportScore(score, leaderboardId, success => { });
        }

        public void ShowAchievementsWindow()
        {
            Social.ShowAchievementsUI();
        }

        public void ShowLeaderboardWindow()
        {
            Social.ShowLeaderboardUI();
        }
    }
}
