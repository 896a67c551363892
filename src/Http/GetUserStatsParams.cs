using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: a player's stats. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetUserStatsParams
    {
        public long userId;
    }
}
