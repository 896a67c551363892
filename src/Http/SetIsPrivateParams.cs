using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: making the team private (joined by nobody new) or public. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class SetIsPrivateParams
    {
        public string token;
        public long teamId;
        public bool isPrivate;
    }
}
