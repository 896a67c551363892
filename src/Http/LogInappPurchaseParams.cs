using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: an in-app purchase the player made. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class LogInappPurchaseParams
    {
        public string inappType;
        public string token;
    }
}
