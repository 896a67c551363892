using System;
using System.Linq;

namespace Zalvevex.Http
{
    /// <summary>
    /// An ended (archived) match. WinnerName is empty for a draw. Fields, so that a match alert keeps
    /// it in the saved alert queue.
    /// </summary>
    [Serializable]
    public class Match
    {
        public string WinnerName;
        public TeamRecord[] Teams;
        /// <summary>Set instead of the data while the server is busy (CREATING_MATCHES).</summary>
        public string Message;

        /// <summary>The record of the user's team (by id, or by name), null when not in a team.</summary>
        public TeamRecord MyTeamRecord
        {
            get { return FindRecord(false); }
        }

        public TeamRecord OpponentRecord
        {
            get { return FindRecord(true); }
        }

        private TeamRecord FindRecord(bool opponent)
        {
            if (Teams == null || !TeamManager.Instance.UserInTeam)
            {
                return null;
            }
            var team = TeamManager.Instance.UserTeam;
            return Teams.FirstOrDefault(t => (t.TeamId == team.TeamId || t.TeamName == team.Name) != opponent);
        }
    }
}
