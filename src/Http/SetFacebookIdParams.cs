using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: linking the player to a Facebook id. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class SetFacebookIdParams
    {
        public string fbId;
        public string token;
    }
}
