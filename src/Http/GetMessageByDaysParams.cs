using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: a team channel's messages of the last days. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetMessageByDaysParams
    {
        public long channelId;
        public int days;
    }
}
