using System;

namespace Zalvevex.Http
{
    /// <summary>
    /// Request body: creating a team led by the player. Public fields, as JsonUtility writes them.
    /// </summary>
    [Serializable]
    public class CreateTeamParams
    {
        public string token;
        public string teamName;
        public string country;
        public bool isPrivate;
    }
}
