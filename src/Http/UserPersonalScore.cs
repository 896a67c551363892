/*
 * Holds one user's leaderboard entry and derives display values from it. It reports whether the
 * entry was updated within the last three minutes on the unbiased clock, and gives a display name
 * that falls back to an alias when no name is set.
 */
using Zalvevex.Common;

namespace Zalvevex.Http
{
    [System.Serializable]
    public class UserPersonalScore
    {
        public const int RECENTLY_ACTIVE_MINUTES = 3;
        private const string ANNONYMOUS_ALIAS = "Mysterious Player";
        private const string ME_ALIAS = "Me";

        public UserPersonalScore()
        {

        }

        public long UserId { get; set; }
        public string UserName { get; set; }
        public int Score { get; set; }
        public int Place { get; set; }
        public UserRank Role { get; set; }
        public string UpdateTime { get; set; }

        public bool RecentlyActive
        {
            get
            {
                return UpdateTime.IsoStrToDateTime().AddMinutes(RECENTLY_ACTIVE_MINUTES) > UnbiasedTime.Instance.Now();
            }
        }

        public string DisplayName
        {
            get
            {
                // A null or empty name shows "Me" only for the logged-in user; anyone else gets
                // the anonymous alias.
                if (UserId == UserManager.Instance.LoggedUser.UserId && string.IsNullOrEmpty(UserName))
                    return ME_ALIAS;

                return string.IsNullOrEmpty(UserName) ? ANNONYMOUS_ALIAS : UserName;
            }
        }

        public bool IsLeader
        {
            get { return Role == UserRank.Leader; }
        }

        public bool IsElder
        {
            get { return Role == UserRank.Elder; }
        }
    }
}
