using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: an ended match. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetArchivedMatchParams
    {
        public long matchId;
    }
}
