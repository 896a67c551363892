using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// A player's account as the server sends it (logIn, setUsername, join and leave team...). TeamId is
    /// 0 and TeamName null while the player is in no team.
    /// </summary>
    public class User
    {
        public long UserId { get; set; }
        public string Name { get; set; }
        public string FacebookId { get; set; }
        public long TeamId { get; set; }
        public string TeamName { get; set; }
        public int HighScore { get; set; }
        public int LastStage { get; set; }
        public DateTime LastLoginAt { get; set; }
    }
}
