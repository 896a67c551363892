/*
 * Gets a push token on start and subscribes it with PushService. GetToken waits one frame and runs
 * FromGCM, which hands off to FakeGetToken to set Token and subscribe. GetToken then subscribes
 * again and logs any error.
 */
using System.Collections;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
    public class PushNotifications : Manager<PushNotifications>
    {
        public string Token { get; private set; }

        private bool tokenSent;

        private void Start()
        {
            StartCoroutine(GetToken());
        }

        private IEnumerator GetToken()
        {
            yield return null; // incase of "Cannot subscribe to FCM. Firebase Messaging component not initialized yet." error
            // Yielding a nested IEnumerator makes the Unity coroutine wait until it finishes, so
            // Token is set before the Subscribe call below reads it.
            yield return FromGCM();

            Manager<Http.PushService>.Instance.Subscribe((string err, string res) =>
            {
                if(err != null)
                {
                    Debug.Log(err);
                }
            });
        }

        private IEnumerator FromGCM()
        {
            return FakeGetToken();
        }

        private IEnumerator FakeGetToken()
        {
            yield return null;
            // Strips the dashes from the fixed string and lowercases it before exposing it through
            // Token.
            Token = "PUSH-DEVICE-TOKEN-PLACEHOLDER".Replace("-",string.Empty).ToLower();
            Manager<Http.PushService>.Instance.Subscribe((string err, string res) =>
            {
                if (err != null)
                {
                    Debug.Log(err);
                }
                if (res != null)
                {
                    Debug.Log(res);
                }
            });
        }
    }
}
