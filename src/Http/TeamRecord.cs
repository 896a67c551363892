using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// One team in an ended match: its points and its league (rank) and stars before and after the
    /// match. Fields, so that a match alert keeps it in the saved alert queue.
    /// </summary>
    [Serializable]
    public class TeamRecord
    {
        public long TeamId;
        public string TeamName;
        public int Score;
        public int OldRank;
        public int NewRank;
        public int OldStars;
        public int NewStars;
        public int OldMaxStars;
        public int NewMaxStars;
        /// <summary>Matches won in a row, this one included.</summary>
        public int WinningStrike;
    }
}
