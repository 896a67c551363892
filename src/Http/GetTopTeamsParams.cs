using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: the best teams, with the given team added (-1: none). Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetTopTeamsParams
    {
        public long teamId;
        public int topCount;
    }
}
