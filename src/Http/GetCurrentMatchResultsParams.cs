using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: the scores of a running match. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetCurrentMatchResultsParams
    {
        public long matchId;
    }
}
