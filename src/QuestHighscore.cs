/*
 * Quest to beat the player's high score in endless mode. After each trick it compares the round
 * score with the stored high score. It keeps the best round score as progress and completes once
 * the score goes above the high score.
 */
using System;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    [System.Serializable]
    class QuestHighscore : QuestWithAwardImplementation
    {

        [SerializeField]
        private int _highscore;
	
        [SerializeField]
        private int _progress = 0;

        public override void Init(QuestSpecification specification)
        {
            base.Init(specification);

            _highscore = UserManager.Instance.HighScore.Value;

            RoundManager.TrickMade.Add(RoundManager_TrickMade);
        }

        public override void RemoveHandlers()
        {
            RoundManager.TrickMade.Remove(RoundManager_TrickMade);
        }

        public override int GoalProgress
        {
            get { return UserManager.Instance.HighScore.Value;}
        }

        public override int CurrentProgress
        {
            get { return _progress;}
        }

        void RoundManager_TrickMade(RoundManager.TrickMadeData data)
        {
            if (Zalvevex.GameModeManager.CurrentMode is EndlessMode)
            {
                if(RoundManager.Score.Value > UserManager.Instance.HighScore.Value)
                {
                    // On completion, progress is set to the current high score, the same value
                    // GoalProgress returns at that moment.
                    _progress = UserManager.Instance.HighScore.Value;
                    Completed();
                }
                else if (RoundManager.Score.Value > _progress)
                {
                    _progress = RoundManager.Score.Value;
                }
            }
        }
    }
}
