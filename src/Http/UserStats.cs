/*
 * Holds one player's stats. SetInfoFromTeamModel fills the Online text from the last login time,
 * and the score and rank from a team membership record.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.Http {
	public class UserStats {
        public string Online;
        public int CurrentScore;
        public UserRank Rank;

        public string Name { get; set; }

        public long UserId { get; set; }

        public long TotalScore { get; set; }
        public long TeamScore { get; set; }

        public int HighScore { get; set; }
        public int LastStage { get; set; }
        public int Accuracy { get; set; }
        public int PerfectRatio { get; set; }

        public string LastLoginAt { get; set; }

        public void SetInfoFromTeamModel(UserPersonalScore teamInfo)
        {
            // Online is the time since LastLoginAt, which is parsed from ISO text. It is measured
            // against UnbiasedTime's clock and formatted by ToFormattedString with argument 2.
            Online = (UnbiasedTime.Instance.Now() - LastLoginAt.IsoStrToDateTime()).ToFormattedString(2);
            if (teamInfo != null)
            {
                CurrentScore = teamInfo.Score;
                Rank = teamInfo.Role;
            }
            else
            {
                // With no team record only Rank changes, to None; CurrentScore keeps whatever
                // value it already held.
                Rank = UserRank.None;
            }
                
        }
    }
}
