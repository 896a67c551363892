using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: a team. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetTeamParams
    {
        public long teamId;
    }
}
