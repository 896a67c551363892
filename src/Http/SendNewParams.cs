using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: a chat message (percent-escaped) from a player to a team channel. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class SendNewParams
    {
        public string author;
        public long userId;
        public string message;
        public long channelId;
    }
}
