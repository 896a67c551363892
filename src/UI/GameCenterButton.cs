/*
 * UI click targets that open the GameCenterManager singleton's achievements or leaderboard window;
 * Click does nothing.
 */
using UnityEngine;
using Zalvevex.Common;


namespace Zalvevex.UI
{
    public class GameCenterButton : MonoBehaviour
    {
        public void Click()
        {
            
        }

        public void OpenAchivements()
        {
            GameCenterManager.Instance.ShowAchievementsWindow();
        }

        public void OpenLeaderboards()
        {
            GameCenterManager.Instance.ShowLeaderboardWindow();
        }
    }
}
