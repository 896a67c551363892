using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: a team channel's last messages. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetMessagesByCountNoDateParams
    {
        public long channelId;
        public int count;
    }
}
