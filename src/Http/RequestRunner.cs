using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Assets.Sources.DatabaseServer.JsonFx;
using Zalvevex.Http.Security;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.Http
{
	public class RequestRunner : Manager<RequestRunner>
	{
		public delegate void RequestFinishedHandler<in T>(string error, T result);
		public const string SERVER_DOWN_ERROR = "ConnectFailture";
		public const string REQUEST_DURING_GAMEPLAY_ERROR = "REQUEST_DURING_GAMEPLAY_ERROR";

		private ObjectPool<RequestState> requestStatePool;

		public bool ServerRunning { get; internal set; }

#if DEVELOPMENT     
		public static string BaseURL = "https://game-backend.example/api";
#else
		public static string BaseURL = "https://game-backend.example/api";
#endif
        public static string AdURL = "http://203.0.113.10:1337";

		public const string PushBaseUrl = "https://push-backend.example";


		#region Settings
		//set to true for tests on localhost
		private const bool isLocalhost = false;
		private const int TimeoutSec = 10;
		public const int BUFFER_SIZE = 1024;
        #endregion

        public RequestRunner()
		{
			CertPinning.EnableCertPinning();
			ServerRunning = true;
		}

		protected override void Initialize()
		{
			base.Initialize();
			requestStatePool = new ObjectPool<RequestState>(() => new RequestState(), RequestState.RequestStateReset);
			requestStatePool.Prewarm(4);
		}

		public IEnumerator SendAndReceive<T>(string url, object postParams, RequestFinishedHandler<T> onFinish, Dictionary<string, string> headers = null)
		{
			// JsonUtility writes a dictionary as an empty object, so a dictionary body is written by MiniJSON.
			yield return SendAndReceiveStringParams(url, postParams is IDictionary ? MiniJSON.Json.Serialize(postParams) : JsonUtility.ToJson(postParams), onFinish, headers);
		}

		public IEnumerator SendAndReceiveStringParams<T>(string url, string postParams, RequestFinishedHandler<T> onFinish, Dictionary<string, string> headers = null)
		{
			var requestState = requestStatePool.Get();
			requestState.SetWebRequest(CreateRequest(url + "/", postParams == null ? RestMethods.GET : RestMethods.POST));

			requestState.PostParams = postParams;

			// Start POST operation; a GET has no request stream and waits for the response at once.
			if (postParams == null)
				requestState.Request.BeginGetResponse(GetResponseCallback, requestState);
			else
				requestState.Request.BeginGetRequestStream(GetRequestStreamCallback, requestState);

			DateTime requestTime = DateTime.Now;

			while (!IsTimedOut(requestTime) && !requestState.Finished)
			{
				yield return null;
			}
			if (IsTimedOut(requestTime) && !requestState.Finished)
			{
				requestState.Request.Abort();
				ProcessTimeout(url, onFinish);
				// The aborted request's late callbacks still write to its state, so it is not pooled again.
				yield break;
			}
			else
			{
				ProcessResponse(requestState, onFinish);
			}
			requestStatePool.Push(requestState);
		}



		private void GetRequestStreamCallback(IAsyncResult ar)
		{
			var requestState = (RequestState)ar.AsyncState;

			byte[] byteArray = Encoding.UTF8.GetBytes(requestState.PostParams);

			try
			{
				// End the operation.
				var streamWriter = requestState.Request.EndGetRequestStream(ar);
				// Write to the request stream.

				streamWriter.Write(byteArray, 0, byteArray.Length);
				streamWriter.Close();

				// Start the asynchronous operation to get the response.
				requestState.Request.BeginGetResponse(GetResponseCallback, requestState);
			}
			catch (WebException e)
			{
				//server issuer - not enough memory or connection dropped
				requestState.errorMessage = e.Message;
				requestState.Finished = true;
			}
		}
		/// <summary>
		/// Callback executed if a web response was received.
		/// </summary>
		/// <param name="asyncResult">The async result.</param>
		private static void GetResponseCallback(IAsyncResult asyncResult)
		{
			var state = (RequestState)asyncResult.AsyncState;
			var webRequest = state.Request;

			try
			{
				var resp = webRequest.EndGetResponse(asyncResult);

				state.ResponseHeaders = resp.Headers;
				state.ResponseStream = resp.GetResponseStream();

				state.ResponseStream.BeginRead(
					state.BufferRead,
					0,
					RequestRunner.BUFFER_SIZE,
					new AsyncCallback(ReadCallBack),
					state);
			}
			catch (WebException e)
			{
				state.errorMessage = e.Message;
				state.Finished = e.Response == null;
				if (state.Finished) return;
                state.ResponseStream = e.Response.GetResponseStream();

                state.ResponseStream.BeginRead(
					state.BufferRead,
					0,
					RequestRunner.BUFFER_SIZE,
					new AsyncCallback(ReadCallBack),
					state);
            }

        }
		/// <summary>
		/// Callback used when the response stream is read to its end.
		/// </summary>
		/// <param name="asyncResult">The async result.</param>
		private static void ReadCallBack(IAsyncResult asyncResult)
		{
			var state = (RequestState)asyncResult.AsyncState;
			var responseStream = state.ResponseStream;

			var readBytes = responseStream.EndRead(asyncResult);
			if (readBytes > 0)
			{
				state.RequestData.Append(Encoding.UTF8.GetString(state.BufferRead, 0, readBytes));
				responseStream.BeginRead(
					state.BufferRead,
					0,
					RequestRunner.BUFFER_SIZE,
					new AsyncCallback(ReadCallBack),
					state);
			}
			else
			{
				responseStream.Close();
				state.Finished = true;
			}
		}

		private static bool IsTimedOut(DateTime requestTime)
		{
			return (DateTime.Now - requestTime).TotalSeconds > TimeoutSec;
		}


		public void RequestResult(bool success)
		{
			ServerRunning = success;
		}

		public static string BuildRequestQueryParameters(IDictionary<string, object> args)
		{
			if (args == null || args.Count == 0)
			{
				return string.Empty;
			}

			var parametersBuilder = new StringBuilder("?");
			foreach (var arg in args)
			{
				parametersBuilder.AppendFormat("{0}={1}&", arg.Key, arg.Value);
			}
			parametersBuilder.Remove(parametersBuilder.Length - 1, 1);  //removes last &

			return parametersBuilder.ToString();
		}

		private void ProcessTimeout<T>(string url, RequestFinishedHandler<T> onFinish)
		{
			RequestResult(false);
			if (onFinish != null)
			{
				onFinish("Request timed out.", default(T));
			}
        }

		private void ProcessResponse<T>(RequestState requestState, RequestFinishedHandler<T> onFinish)
		{
		    if(onFinish == null)
		    {
		        return;
		    }

            string receivedData = requestState.RequestData.ToString();
			var errorMessage = requestState.errorMessage;
			receivedData = receivedData.Trim();

			if (!string.IsNullOrEmpty(errorMessage))
			{
				if (errorMessage.IndexOf("ConnectFailure") > -1)
				{
					ProcessTimeout(requestState.Request.RequestUri.ToString(), onFinish);
				}
				else
				{
					var reader = new JsonReader(receivedData);
					var result = (Error)reader.Deserialize(typeof(Error));
					RequestResult(result != null);
					onFinish(result == null ? "SERVER_ERROR" : (result.error ?? "SERVER_ERROR"), default(T));
				}
			}
			else
			{
				RequestResult(true);
				var reader = new JsonReader(receivedData);
				var result = (T)reader.Deserialize(typeof(T));
				onFinish(errorMessage, result);
			}
		}

		private WebRequest CreateRequest(string url, RestMethods method)
		{
			var request = WebRequest.Create(url);
			request.Timeout = TimeoutSec * 1000; //10s
			request.Method = method.ToString();
			request.ContentType = "application/json";
			return request;
		}		
	}
}
