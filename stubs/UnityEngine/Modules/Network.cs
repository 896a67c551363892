// Stand-in for the Unity engine: Ping (answered as a local ping that is done after a frame, with no
// reply while Application.internetReachability is NotReachable), WWW
// (a real HTTP GET in the background, with System.Net.Http) and WWWForm.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Ping
    {
        readonly int _frame = Time.frameCount;
        readonly bool _reachable = Application.internetReachability != NetworkReachability.NotReachable;

        public Ping(string address) { ip = address; }

        public string ip { get; private set; }
        public bool isDone { get { return Time.frameCount > _frame; } }

        /// <summary>The round trip in milliseconds once done, -1 before or without a reply.</summary>
        public int time { get { return isDone && _reachable ? 1 : -1; } }
    }

    /// <summary>Downloads a URL in the background; a coroutine that yields it waits until it is done.</summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<(byte[] bytes, string error)> _request;

        public WWW(string url)
        {
            this.url = url;
            _request = Get(url);
        }

        static async Task<(byte[], string)> Get(string url)
        {
            try
            {
                using (var response = await _client.GetAsync(url).ConfigureAwait(false))
                {
                    var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return response.IsSuccessStatusCode ? (body, null) : (body, (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return (new byte[0], e.InnerException?.Message ?? e.Message);
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return _request.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>Null or empty on success (and while downloading).</summary>
        public string error { get { return isDone ? _request.Result.error : null; } }
        public byte[] bytes { get { return isDone ? _request.Result.bytes : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        /// <summary>A new texture of the downloaded image on each read.</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }
    }

    public sealed class WWWForm
    {
        /// <summary>The request headers of the form: its content type.</summary>
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
