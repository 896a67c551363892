using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: setting the player's name. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class SetUsernameParams
    {
        public string username;
        public string token;
    }
}
