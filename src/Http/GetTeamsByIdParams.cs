using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: the teams of these ids. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetTeamsByIdParams
    {
        public long[] teamIds;
    }
}
