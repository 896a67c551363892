using System;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// Plays the level-up animation, which applies the level-ups earned, then grants the gems for
    /// levelling up as an award.
    /// </summary>
    [Serializable]
    public class LevelUpAlert : Alert
    {
        protected const string levelUpReasonCode = "AwardReason_levelUp";

        [SerializeField]
        protected int _gemsForLevelUp;

        public LevelUpAlert(int gemsForLevelUp)
        {
            _gemsForLevelUp = gemsForLevelUp;
        }

        public override void Show(Action completed)
        {
            SplashAnimation<int>.CreateAndStart(ShrekinhioAlertManager.Instance.levelUpAnimation, ExperienceManager.Level, () =>
            {
                new GemsAward(_gemsForLevelUp, LocalizationManager.GetLocalizedText(levelUpReasonCode)).Show(completed);
            });
        }
    }
}
