using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// One switch of the remote config. Fields, so that the saved config list keeps it.
    /// </summary>
    [Serializable]
    public class ConfigRecord
    {
        public string Key;
        public bool Value;
    }
}
