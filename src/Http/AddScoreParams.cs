using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: points the player earned for the team, and the player's best single amount. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class AddScoreParams
    {
        public string token;
        public int score;
        public int highscore;
    }
}
