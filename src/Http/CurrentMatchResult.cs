/*
 * Describes the current match as sent by the server and converts its end time to a point on the
 * local unbiased clock. That point is cached in MatchEndParsed, which MatchEnded,
 * MatchEndParsedWithSafetySec and SecondsToMatchEnd all read. CacheScore adds points locally to
 * the team and member totals while the score buffer is busy. GetTeamScore looks up a team's entry
 * in Results.
 */
using System;
using Zalvevex.Common;

namespace Zalvevex.Http
{
    public class CurrentMatchResult
    {
        /// <summary>
        /// Added to the end time in MatchEndParsedWithSafetySec and SecondsToMatchEnd, but not in
        /// MatchEnded.
        /// </summary>
        public const float SafetyMatchEndSeconds = 20.0f; //bit late for safety :)

        private DateTime _matchEndParsed;
        private DateTime _receivedAt;

        public CurrentMatchResult()
        {
            MatchId = -1;
            Results = new TeamScore[0];
            _receivedAt = UnbiasedTime.Instance.Now();
        }

        public int MatchId { get; set; }
        public TeamScore[] Results { get; set; }
        public string ServerTime { get; set; }
        public string MatchEndTime { get; set; }
        public string Message { get; set; } //Error Message

        public DateTime MatchEndParsed
        {
            get
            {
                if (_matchEndParsed == default(DateTime))
                {
                    _matchEndParsed = GetMatchEndParsed();
                }
                return _matchEndParsed;
            }
        }

        public DateTime MatchEndParsedWithSafetySec
        {
            get { return MatchEndParsed.AddSeconds(SafetyMatchEndSeconds); }
        }

        public bool MatchEnded
        {
            get { return UnbiasedTime.Instance.Now() > MatchEndParsed; }
        }

        public bool IsInBattle
        {
            get { return MatchId > 0 && MatchEndTime != null; }
        }

        public DateTime GetMatchEndParsed()
        {
            DateTime parsedAt = new DateTime();
            if (ServerTime != null && MatchEndTime != null)
            {
                // Only the server's offset to the end is used, so a clock gap between server and
                // device has no effect. With ServerTime 12:00:00 and MatchEndTime 12:05:00, the
                // end is five minutes after the local now at this call.
                parsedAt =
                       UnbiasedTime.Instance.Now() +
                       (MatchEndTime.IsoStrToDateTime() - ServerTime.IsoStrToDateTime());
            }
            else
            {
                parsedAt =  default(DateTime);
            }

			_matchEndParsed = parsedAt;
			return parsedAt;
        }

        public float SecondsToMatchEnd
        {
            // With the end 100 seconds away this gives 120, because the safety margin is included.
            get { return (float)(MatchEndParsed - UnbiasedTime.Instance.Now()).TotalSeconds + SafetyMatchEndSeconds; }
        }

        public CurrentMatchResult CacheScore(int score)
        {
            //Save temporaryily while waiting for update
            if (IsInBattle && ScoreBuffer.Instance.IsBusy)
            {
                GetTeamScore(TeamManager.Instance.UserTeam.TeamId).Score += score;
                TeamManager.Instance.GetTeamMember(UserManager.Instance.UserId).Score += score;
            }
            return this;
        }

        public TeamScore GetTeamScore(long teamid, bool other = false)
        {
            if (Results != null)
            {
                foreach (var score in Results)
                {
                    // When other is set, returns the first entry whose id differs instead of the
                    // one that matches.
                    if (other ? score.TeamId != teamid : score.TeamId == teamid)
                    {
                        return score;
                    }
                }
            }
            return null;
        }
    }
}
