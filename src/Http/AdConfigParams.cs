using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: the ad config for a store and country. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class AdConfigParams
    {
        public string market;
        public string countryCode;
    }
}
