/*
 * One row of the top-contributors list: a member's id and score, plus the team's highest member
 * score, which LeagueUserInTeam fills in.
 */
using UnityEngine;
using Zalvevex.Common;
using Zalvevex.Http;
using Zalvevex.GUI;

namespace Zalvevex.GUI
{
    public class TopContributorsData
    {
        public int Score { get; set; }

        public long UserId { get; set; }

        public int MaxScore { get; set; }
    }
}
