/*
 * Works out coin and gem awards for won matches and an awards pack for league promotion. A
 * serialized table of per-rank rewards is sorted once at initialization, and the static lookups
 * then read it through the singleton instance, so initialization must come first.
 */
using System;
using System.Collections.Generic;
using Zalvevex.Common;
using Zalvevex.Http;
using UnityEngine;

namespace Zalvevex
{
    public class MatchAwardManager : Manager<MatchAwardManager>
    {
        [Serializable]
        public class MatchAwardEntry
        {
            public int coins;
            public int gems;
            public int rank;
        }
        [SerializeField]
        protected List<MatchAwardEntry> _config;

        protected override void Initialize()
        {
            base.Initialize();
            // FindLast below relies on this ascending rank order.
            _config.Sort((MatchAwardEntry x, MatchAwardEntry y) => x.rank.CompareTo(y.rank));
        }

        public static List<Award> DetermineMatchAward(bool isWin, long userId, TeamRecord teamScores)
        {
            return DetermineMatchAward(isWin, teamScores.OldRank);
        }


        public static Award DetermineLeagueAward(int oldLeagueId, int newLeagueId)
        {
            // A smaller new id counts as promotion, e.g. 3 to 2.
            var isPromoted = oldLeagueId > newLeagueId;
            return isPromoted ? new AwardsPack("League promotion") : null;
        }

        public static List<Award> DetermineMatchAward(bool isWin, int oldLeagueId)
        {
            if (!isWin)
            {
                return null;
            }
            // With ranks 1, 3, 5 and oldLeagueId 4 this picks rank 3; if no entry qualifies, the
            // fallbacks give 0 coins and 10 gems.
            var data = Manager<MatchAwardManager>.Instance._config.FindLast(e => e.rank <= oldLeagueId);
            return new List<Award>
            {
                new CoinsAward( data != null ? data.coins : 0, "match won"),
                new GemsAward(data != null ? data.gems : 10, "match won"),
            };
        }
    }
}
