// Stand-in for the Facebook SDK (Facebook.Unity): the results handed to the callbacks and the access
// token of the logged-in session.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>Null or empty when the call succeeded.</summary>
        string Error { get; }

        bool Cancelled { get; }

        /// <summary>The answer's JSON text.</summary>
        string RawResult { get; }

        /// <summary>The answer parsed as MiniJSON parses it (objects are Dictionary&lt;string, object&gt;,
        /// arrays List&lt;object&gt;).</summary>
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    internal class StandInResult : IGraphResult, ILoginResult, IShareResult
    {
        public StandInResult(string raw, string error, bool cancelled)
        {
            RawResult = raw;
            Error = error;
            Cancelled = cancelled;
            ResultDictionary = MiniJSON.Json.Deserialize(raw) as Dictionary<string, object> ?? new Dictionary<string, object>();
        }

        public static StandInResult Failed(string message)
        {
            return new StandInResult(new JObject { { "error", new JObject { { "message", message } } } }.ToString(), message, false);
        }

        public string Error { get; private set; }
        public bool Cancelled { get; private set; }
        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, List<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions;
        }

        /// <summary>The session's token; null while logged out.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }

        /// <summary>The granted permissions (a List&lt;string&gt;).</summary>
        public IEnumerable<string> Permissions { get; private set; }
    }
}
