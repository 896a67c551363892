using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: lowering a member's title. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class DemoteUserParams
    {
        public string token;
        public long userId;
    }
}
