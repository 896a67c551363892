using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: the player's kick accuracy and perfect ratio, in percent. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class SetKickStatsParams
    {
        public int accuracy;
        public int perfectRatio;
        public string token;
    }
}
