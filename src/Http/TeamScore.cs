namespace Zalvevex.Http
{
    /// <summary>
    /// One team's side of a match: its points and its league standing.
    /// </summary>
    public class TeamScore
    {
        public TeamScore()
        {
        }

        /// <summary>
        /// The team of an ended match, with its standing from before the match (old) or after it.
        /// </summary>
        public TeamScore(TeamRecord record, bool old)
        {
            TeamId = record.TeamId;
            TeamName = record.TeamName;
            Score = record.Score;
            LeagueId = old ? record.OldRank : record.NewRank;
            Stars = old ? record.OldStars : record.NewStars;
            MaxStars = old ? record.OldMaxStars : record.NewMaxStars;
        }

        public long TeamId { get; set; }
        public string TeamName { get; set; }
        public int Score { get; set; }
        public int LeagueId { get; set; }
        public int Stars { get; set; }
        public int MaxStars { get; set; }
    }
}
