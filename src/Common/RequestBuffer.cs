/*
 * Keeps a persisted queue of requests that expect a CurrentMatchResult and sends them one at a
 * time through RequestRunner. Push adds a RequestData to the PersistentList and tries to send it.
 * Each reply clears the busy flag and calls the request's callback. The entry is then either
 * removed, with the next head sent after half a second, or kept, with the head retried after
 * thirty seconds. Initialize reloads entries saved under PersistentKey, drops their callbacks and
 * starts sending again.
 */
using System;
using System.Collections.Generic;
using Zalvevex.Http;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Stores the body as two parallel lists, with each key and its MiniJSON text at the same
    /// index, so the entry can be serialized.
    /// </summary>
    [Serializable]
    internal class RequestData
    {
        [SerializeField]
        public List<string> _bodyStrings;
        [SerializeField]
        public List<string> _bodyObjects;

        public string Url;
        public RequestRunner.RequestFinishedHandler<CurrentMatchResult> Callback;

        public RequestData(string url, Dictionary<string, object> body, RequestRunner.RequestFinishedHandler<CurrentMatchResult> callback)
        {
            Url = url;
            _bodyStrings = new List<string>();
            _bodyObjects = new List<string>();

            foreach (var kvp in body)
            {
                _bodyStrings.Add(kvp.Key);
                _bodyObjects.Add(MiniJSON.Json.Serialize(kvp.Value));
            }
            Callback = callback;
        }

        /// <summary>
        /// Rebuilds a fresh dictionary on every read by parsing each stored JSON string, so values
        /// come back as MiniJSON's parsed types rather than as the objects originally passed in.
        /// </summary>
        public Dictionary<string, object> Body
        {
            get
            {
                var body = new Dictionary<string, object>();
                for (int i = 0; i < _bodyStrings.Count; i++)
                {
                    body[_bodyStrings[i]] = MiniJSON.Json.Deserialize(_bodyObjects[i]);
                }
                return body;
            }
        }

        public void ClearCallback()
        {
            Callback = null;
        }
    }

    internal class RequestBuffer : Manager<RequestBuffer>
    {
        private const string PersistentKey = "elmevex.requestbuffer";
        private PersistentList<RequestData> _requestList;
        /// <summary>
        /// True while a send is in flight, which keeps at most one request outstanding.
        /// </summary>
        private bool bProcessingRequest = false;

        public RequestBuffer() : base()
        {
        }

        public void Push(string url, Dictionary<string, object> body, RequestRunner.RequestFinishedHandler<CurrentMatchResult> callback)
        {
            var node = new RequestData(url, body, callback);
            _requestList.List.Add(node);
            ProcessRequest(node);
        }

        public int GetProcessingCount()
        {
            return _requestList.List.Count;
        }

        protected void ProcessRequest(RequestData aRequest)
        {
            if (!bProcessingRequest)
            {
                // When the user is logged out, nothing is sent or scheduled, so entries wait until
                // the next Push or Initialize.
                if (Manager<UserManager>.Instance.IsLoggedIn)
                {
                    bProcessingRequest = true;
                    StartCoroutine(Manager<RequestRunner>.Instance.SendAndReceive<CurrentMatchResult>(aRequest.Url, aRequest.Body, (error, t) =>
                    {
                        bProcessingRequest = false;
                        if (aRequest.Callback != null)
                        {
                            aRequest.Callback.Invoke(error, t);
                        }
                        // Success needs both an empty transport error and an empty result Message;
                        // any other reply keeps the entry queued.
                        if (string.IsNullOrEmpty(error) && string.IsNullOrEmpty(t.Message))
                        {
                            _requestList.List.Remove(aRequest);
                            Timer.InvokeDelayed(0.5f, () =>
                            {
                                ProcessRequests();
                            }, true);
                        }
                        else
                        {
                            Timer.InvokeDelayed(30f, () =>
                            {
                                ProcessRequests();
                            }, true);
                        }
                    }));
                }
            }
        }

        protected void ProcessRequests()
        {
            if(_requestList.List.Count > 0)
            {
                ProcessRequest(_requestList.List[0]);
            }
        }

        /// <summary>
        /// Restored entries have their callbacks cleared, so resending them after a restart invokes
        /// no handler.
        /// </summary>
        protected override void Initialize()
        {
            _requestList = new PersistentList<RequestData>();
            _requestList.Init(PersistentKey);

            for (int i = 0; i < _requestList.List.Count; i++)
            {
                _requestList.List[i].ClearCallback();
            }

            ProcessRequests();
        }
    }
}
