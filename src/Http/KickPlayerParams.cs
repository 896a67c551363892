using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: removing a member (userId) from the team. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class KickPlayerParams
    {
        public string token;
        public long teamId;
        public long userId;
    }
}
