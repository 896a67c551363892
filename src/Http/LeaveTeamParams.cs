using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: the player leaving the team. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class LeaveTeamParams
    {
        public string token;
        public long teamId;
    }
}
