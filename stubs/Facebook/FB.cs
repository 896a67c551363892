// Stand-in for the Facebook SDK (Facebook.Unity): init, login with read permissions (granted as asked,
// for the stand-in's own user, see FacebookStandIn), logout, the access token and the Graph calls the
// game makes (its profile, its friends and profile pictures), answered from the stand-in's own user and
// the game server stand-in's users linked to Facebook. Sharing shares nothing (answered as cancelled).
// Every answer arrives on the next frame of the player loop, as the SDK's callbacks arrive later.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isGameShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    public static class FB
    {
        static readonly List<Action> _pending = new List<Action>();

        static FB()
        {
            EngineLoop.Updated += RunPending;
            // A new run starts logged out, without the last run's pending answers. The SDK stays
            // initialized, as the game's own once-per-process init flag expects.
            EngineLoop.Resetting += () =>
            {
                _pending.Clear();
                AccessToken.CurrentAccessToken = null;
            };
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            Post(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        /// <summary>Reports an app start to Facebook's analytics: nothing to do here.</summary>
        public static void ActivateApp()
        {
        }

        /// <summary>Logs the stand-in's own user in with the permissions asked for, unless Init
        /// has not completed.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var asked = permissions == null ? new List<string>() : permissions.ToList();
            Post(() =>
            {
                StandInResult result;
                if (!IsInitialized)
                    result = StandInResult.Failed("FB.Init has not completed");
                else
                {
                    AccessToken.CurrentAccessToken = new AccessToken("standin-" + Guid.NewGuid().ToString("N"), FacebookStandIn.UserId, asked);
                    result = new StandInResult(new JObject
                    {
                        { "access_token", AccessToken.CurrentAccessToken.TokenString }, { "user_id", FacebookStandIn.UserId },
                        { "granted_permissions", string.Join(",", asked) },
                    }.ToString(), null, false);
                }
                if (callback != null) callback(result);
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>Answers "/me?fields=...", "/me/friends...", "/me?fields=context.fields(mutual_friends)"
        /// and "/{id}/picture?...&amp;redirect=false"; any other query is answered with an error.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Post(() =>
            {
                var result = Graph(query ?? "");
                if (callback != null) callback(result);
            });
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Post(() =>
            {
                if (callback != null) callback(new StandInResult("{\"cancelled\":true}", null, true));
            });
        }

        static void Post(Action action)
        {
            _pending.Add(action);
        }

        static void RunPending()
        {
            var due = _pending.ToArray();
            _pending.Clear();
            foreach (var action in due) action();
        }

        static StandInResult Graph(string query)
        {
            if (!IsLoggedIn)
                return StandInResult.Failed("An active access token must be used to query information about the current user.");
            int split = query.IndexOf('?');
            var path = (split < 0 ? query : query.Substring(0, split)).Trim('/').Split('/');
            var args = split < 0 ? "" : query.Substring(split + 1);
            var me = AccessToken.CurrentAccessToken.UserId;
            var friends = FacebookStandIn.Friends().Select(f => new JObject { { "id", f.Key }, { "name", f.Value } });

            if (path.Length == 2 && path[1] == "picture")
            {
                var server = FacebookStandIn.Server ?? GameServer.GameServerStandIn.Current;
                var id = path[0] == "me" ? me : path[0];
                var url = server != null ? server.BaseAddress + "/picture/" + id : "";
                return new StandInResult(new JObject
                {
                    { "data", new JObject { { "url", url }, { "is_silhouette", server == null } } },
                }.ToString(), null, false);
            }
            if (path.Length == 2 && path[0] == "me" && path[1].StartsWith("friends"))
                return new StandInResult(new JObject { { "data", new JArray(friends) } }.ToString(), null, false);
            if (path.Length == 1 && path[0] == "me")
            {
                var answer = new JObject { { "id", me } };
                if (args.Contains("mutual_friends"))
                    answer["context"] = new JObject
                    {
                        { "mutual_friends", new JObject { { "data", new JArray(friends) } } }, { "id", "context-" + me },
                    };
                if (args.Contains("name"))
                    answer["name"] = FacebookStandIn.UserName;
                return new StandInResult(answer.ToString(), null, false);
            }
            return StandInResult.Failed("Unsupported request: " + query);
        }
    }
}
