using System.Collections.Generic;

namespace Zalvevex.Http
{
    /// <summary>
    /// The best teams of the ranking, with the asked team added when it is not among them.
    /// </summary>
    public class TopTeamsResult
    {
        public List<Team> TopTeams { get; set; }
        /// <summary>Set instead of the data while the server is busy (CREATING_MATCHES).</summary>
        public string Message { get; set; }
    }
}
