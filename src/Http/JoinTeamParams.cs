using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: the player joining a team. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class JoinTeamParams
    {
        public string token;
        public long teamId;
    }
}
