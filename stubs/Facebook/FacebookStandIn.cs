// Stand-in for the Facebook SDK (Facebook.Unity): the stand-in's own settings, which the host and the
// tests may change: the user who logs in, whether a login is cancelled, and the game server stand-in
// whose users linked to Facebook are the user's friends and whose address serves the pictures.
using System.Collections.Generic;
using System.Linq;
using GameServer;

namespace Facebook.Unity
{
    public static class FacebookStandIn
    {
        public static string UserId = "100000000000001";
        public static string UserName = "Stand-in User";

        /// <summary>Null: the game server stand-in started last.</summary>
        public static GameServerStandIn Server;

        /// <summary>(id, name) of the friends: the server's users linked to Facebook, but the user.</summary>
        public static List<KeyValuePair<string, string>> Friends()
        {
            var server = Server ?? GameServerStandIn.Current;
            var me = AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.UserId : UserId;
            return server == null ? new List<KeyValuePair<string, string>>() : server.FacebookUsers().Where(f => f.Key != me).ToList();
        }
    }
}
