using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: the furthest campaign stage the player reached. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class SetLastStageParams
    {
        public int stage;
        public string token;
    }
}
