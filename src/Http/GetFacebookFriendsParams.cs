using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: the players linked to these Facebook ids. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetFacebookFriendsParams
    {
        public string[] fbIds;
    }
}
