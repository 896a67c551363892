using System;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// The player's level and experience, kept in the save store. Points is the total ever earned;
    /// ExperienceConfig.expCurve holds the total that reaches each level (index = level). Earning
    /// points never raises the level by itself: CanLevelUp turns true, and LevelUp (played by the
    /// level-up alert) moves one level at a time up to the curve's MaxLevel.
    /// </summary>
    public static class ExperienceManager
    {
        /// <summary>
        /// Storage keys; changing them loses saved progress.
        /// </summary>
        private const string LEVEL_KEY = "elmevex.experience.level";
        private const string POINTS_KEY = "elmevex.experience.points";

        private const int START_LEVEL = 1;

        public static event Action<ExpPointGainData> PointsGained = delegate { };
        public static event Action<LevelUpData> LeveledUp = delegate { };

        /// <summary>
        /// A new play session starts without the listeners of the objects of the last one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetListeners()
        {
            PointsGained = delegate { };
            LeveledUp = delegate { };
        }

        private static ExperienceConfig Config
        {
            get { return GameConfig.Instance.experienceConfig; }
        }

        public static int Level
        {
            get { return PersistentStorage.GetInt(LEVEL_KEY, START_LEVEL); }
            private set { PersistentStorage.SetInt(LEVEL_KEY, value); }
        }

        public static int Points
        {
            get { return PersistentStorage.GetInt(POINTS_KEY, 0); }
            private set { PersistentStorage.SetInt(POINTS_KEY, value); }
        }

        /// <summary>
        /// The total that reaches the level; levels past MaxLevel give the last threshold.
        /// </summary>
        public static int PointsForLevel(int level)
        {
            return Config.expCurve[Mathf.Clamp(level, 0, Config.MaxLevel)];
        }

        public static int PointsForNextLevel()
        {
            return PointsForLevel(Level + 1);
        }

        public static bool CanLevelUp
        {
            get { return Level < Config.MaxLevel && Points >= PointsForNextLevel(); }
        }

        public static void AddExperience(int points, bool forPerfectChallenge)
        {
            var data = new ExpPointGainData
            {
                prevPoints = Points,
                forPerfectChallenge = forPerfectChallenge
            };
            Points = data.prevPoints + points;
            data.currentPoints = Points;
            PointsGained(data);
        }

        /// <summary>
        /// Raises the level by one when the points reach the next threshold; otherwise does nothing.
        /// </summary>
        public static void LevelUp()
        {
            if (!CanLevelUp)
            {
                return;
            }
            Level++;
            LeveledUp(new LevelUpData { newLevel = Level });
        }
    }
}
