using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: a player's last ended matches. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetLastUserMatchesParams
    {
        public long userId;
        public int count;
    }
}
