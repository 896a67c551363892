/*
 * Copies a user's profile fields into a result object and tells whether that user logged in within
 * the last three minutes on the unbiased clock.
 */
using System;

namespace Zalvevex.Http
{
    public class UserResult
    {

        public UserResult()
        {

        }

        public UserResult(User user)
        {
            // A null user leaves every property at its default.
            if (user == null)
                return;

            Name = user.Name;
            HighScore = user.HighScore;
            LastStage = user.LastStage;

            UserId = user.UserId;
            TeamId = user.TeamId;
            TeamName = user.TeamName;

            LastLoginAt = user.LastLoginAt;
            // The league comes from the current player's own team through TeamManager, not from
            // the user passed in, and is empty when that player has no team.
            LeagueName = TeamManager.Instance.UserInTeam ? TeamManager.Instance.UserTeam.LeagueName : string.Empty;
            FacebookId = user.FacebookId;
        }

        public string Name { get; set; }
        public long UserId { get; set; }
        public int HighScore { get; set; }
        public int LastStage { get; set; }
        public long TeamId { get; set; }
        public string TeamName { get; set; }
        public DateTime LastLoginAt { get; set; }
        public string LeagueName { get; set; }

        public string FacebookId { get; set; }

        public Team Team { get; set; }

        public bool RecentlyActive
        {
            get
            {
                // LastLoginAt is made local before it is compared with the unbiased clock.
                return LastLoginAt.ToLocalTime().AddMinutes(UserPersonalScore.RECENTLY_ACTIVE_MINUTES) > UnbiasedTime.Instance.Now();
            }
        }
    }
}
