using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: teams whose name holds the text. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class FindTeamsParams
    {
        public string teamName;
        public int count;
    }
}
