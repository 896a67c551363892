using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: a team channel's last messages sent after newerThan (UTC, sortable format). Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetMessagesByCountParams
    {
        public long channelId;
        public int count;
        public string newerThan;
    }
}
