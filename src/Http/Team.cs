namespace Zalvevex.Http
{
    /// <summary>
    /// A team as the server sends it: its league standing, its members' scores and its matches. A
    /// match id of -1 means none. Lower league ids rank higher.
    /// </summary>
    public class Team
    {
        public long TeamId { get; set; }
        public string Name { get; set; }
        public bool IsPrivate { get; set; }
        public int MemCount { get; set; }
        public int MaxMemCount { get; set; }
        public int LeagueId { get; set; }
        public string LeagueName { get; set; }
        /// <summary>Place in the ranking of all teams, from 1.</summary>
        public int Position { get; set; }
        public int Stars { get; set; }
        public int MaxStars { get; set; }
        public int Won { get; set; }
        public int Lost { get; set; }
        public long CurrentMatchId { get; set; }
        public long LastMatchId { get; set; }
        /// <summary>The user id of the team's leader.</summary>
        public long Admin { get; set; }
        public UserPersonalScore[] Scores { get; set; }
        /// <summary>Set instead of the data while the server is busy (CREATING_MATCHES).</summary>
        public string Message { get; set; }
    }
}
