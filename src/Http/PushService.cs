/*
 * Registers the device for push messages by sending the logged-in user's id, the platform name and
 * the current push token to SubscribeUrl.
 */
using MiniJSON;
using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.Http
{
    public class PushService : Manager<PushService>
    {
        /// <summary>The push service's subscribe address.</summary>
        public static string SubscribeUrl = "https://push-service.example/subscribe";

        public void Subscribe(RequestRunner.RequestFinishedHandler<string> callback)
        {
            var body = new Dictionary<string, object>()
            {
                { "user", Manager<UserManager>.Instance.LoggedUser.UserId},
                { "type", Application.platform.ToString() },
                { "token", Manager<PushNotifications>.Instance.Token }
            };
            // The body goes out as one JSON string, and the caller's callback receives
            // RequestRunner's error and response text.
            StartCoroutine(Manager<RequestRunner>.Instance.SendAndReceiveStringParams(SubscribeUrl, Json.Serialize(body), callback));
        }
    }
}
