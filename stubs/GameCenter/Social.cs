// Stand-in for Game Center through the engine's Social API: the local user signs in on a later
// frame (unless the host or a test says it fails), reported achievements and scores are kept and
// answered on a later frame (false before sign-in), and the achievement and leaderboard windows
// count their openings. Each call writes a log line. Nothing leaves the machine.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    /// <summary>Host and test side (not part of the engine): what Game Center has received.</summary>
    public static class GameCenterStandIn
    {
        static GameCenterStandIn()
        {
            EngineLoop.Resetting += () =>
            {
                Achievements.Clear();
                Scores.Clear();
                AchievementsWindowShown = 0;
                LeaderboardWindowShown = 0;
                Social.user.Reset();
            };
        }

        /// <summary>Whether sign-in succeeds; kept across runs.</summary>
        public static bool SignInSucceeds { get; set; } = true;

        /// <summary>Achievement id to the last progress reported (100 = completed).</summary>
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

        /// <summary>Leaderboard id and score, in the order reported.</summary>
        public static readonly List<KeyValuePair<string, long>> Scores = new List<KeyValuePair<string, long>>();

        public static int AchievementsWindowShown { get; internal set; }
        public static int LeaderboardWindowShown { get; internal set; }
    }

    internal class GameCenterLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            EngineLoop.NextFrame(() =>
            {
                authenticated = GameCenterStandIn.SignInSucceeds;
                Debug.Log("Game Center: sign-in " + (authenticated ? "succeeded" : "failed"));
                callback?.Invoke(authenticated);
            });
        }

        internal void Reset() { authenticated = false; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        internal static readonly GameCenterLocalUser user = new GameCenterLocalUser();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                double old;
                GameCenterStandIn.Achievements.TryGetValue(achievementID, out old);
                GameCenterStandIn.Achievements[achievementID] = Math.Max(old, progress);
            }
            Debug.Log("Game Center: achievement " + achievementID + " " + progress + "%" + (ok ? "" : " not reported"));
            EngineLoop.NextFrame(() => callback?.Invoke(ok));
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(board);
            if (ok) GameCenterStandIn.Scores.Add(new KeyValuePair<string, long>(board, score));
            Debug.Log("Game Center: score " + score + " on " + board + (ok ? "" : " not reported"));
            EngineLoop.NextFrame(() => callback?.Invoke(ok));
        }

        public static void ShowAchievementsUI()
        {
            GameCenterStandIn.AchievementsWindowShown++;
            Debug.Log("Game Center: achievements window opened");
        }

        public static void ShowLeaderboardUI()
        {
            GameCenterStandIn.LeaderboardWindowShown++;
            Debug.Log("Game Center: leaderboard window opened");
        }
    }
}
