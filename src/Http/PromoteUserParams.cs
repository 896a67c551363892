using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: raising a member's title. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class PromoteUserParams
    {
        public string token;
        public long userId;
    }
}
