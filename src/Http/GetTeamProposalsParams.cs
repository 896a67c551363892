using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: teams a teamless player may join. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class GetTeamProposalsParams
    {
        public int count;
    }
}
