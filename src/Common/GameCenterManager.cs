using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Game Center through the engine's Social API: signs the local user in on start; achievements
    /// and scores reported before sign-in, or that fail, wait and are sent after the next
    /// successful sign-in. The windows open once signed in (a window asked for before that opens
    /// when the sign-in succeeds).
    /// </summary>
    public class GameCenterManager : Manager<GameCenterManager>
    {
        public const double COMPLETED = 100.0;

        private readonly List<string> _pendingAchievements = new List<string>();
        private readonly List<KeyValuePair<string, long>> _pendingScores = new List<KeyValuePair<string, long>>();
        private bool _isAuthenticating;
        private bool _showAchievementsAfterSignIn;
        private bool _showLeaderboardAfterSignIn;

        public bool IsAuthenticated
        {
            get { return Social.localUser.authenticated; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            Authenticate();
        }

        public void Authenticate()
        {
            if (_isAuthenticating || IsAuthenticated)
            {
                return;
            }

            _isAuthenticating = true;
            Social.localUser.Authenticate(success =>
            {
                _isAuthenticating = false;
                if (success)
                {
                    SendPending();
                }
                else
                {
                    _showAchievementsAfterSignIn = false;
                    _showLeaderboardAfterSignIn = false;
                }
            });
        }

        public void CompleteAchievement(string achievementId)
        {
            if (string.IsNullOrEmpty(achievementId))
            {
                return;
            }

            if (!IsAuthenticated)
            {
                if (!_pendingAchievements.Contains(achievementId))
                {
                    _pendingAchievements.Add(achievementId);
                }
                Authenticate();
                return;
            }

            Social.ReportProgress(achievementId, COMPLETED, success =>
            {
                if (!success && !_pendingAchievements.Contains(achievementId))
                {
                    _pendingAchievements.Add(achievementId);
                }
            });
        }

        public void ReportScore(int score, string leaderboardId)
        {
            if (string.IsNullOrEmpty(leaderboardId))
            {
                return;
            }

            if (!IsAuthenticated)
            {
                _pendingScores.Add(new KeyValuePair<string, long>(leaderboardId, score));
                Authenticate();
                return;
            }

            Social.ReportScore(score, leaderboardId, success =>
            {
                if (!success)
                {
                    _pendingScores.Add(new KeyValuePair<string, long>(leaderboardId, score));
                }
            });
        }

        public void ShowAchievementsWindow()
        {
            if (IsAuthenticated)
            {
                Social.ShowAchievementsUI();
            }
            else
            {
                _showAchievementsAfterSignIn = true;
                Authenticate();
            }
        }

        public void ShowLeaderboardWindow()
        {
            if (IsAuthenticated)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                _showLeaderboardAfterSignIn = true;
                Authenticate();
            }
        }

        private void SendPending()
        {
            var achievements = _pendingAchievements.ToArray();
            _pendingAchievements.Clear();
            foreach (var achievementId in achievements)
            {
                CompleteAchievement(achievementId);
            }

            var scores = _pendingScores.ToArray();
            _pendingScores.Clear();
            foreach (var score in scores)
            {
                ReportScore((int)score.Value, score.Key);
            }

            if (_showAchievementsAfterSignIn)
            {
                _showAchievementsAfterSignIn = false;
                Social.ShowAchievementsUI();
            }
            if (_showLeaderboardAfterSignIn)
            {
                _showLeaderboardAfterSignIn = false;
                Social.ShowLeaderboardUI();
            }
        }
    }
}
