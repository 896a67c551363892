using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: logging in with the device's token. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class LoginParams
    {
        public string token;
        public string platform;
        public string device;
    }
}
