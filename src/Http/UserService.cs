/*
 * Sends the player's account updates and lookups to BaseURL/user through RequestRunner, each as a
 * JSON POST run in a coroutine on this manager. The session token either comes from the caller
 * (LogIn, SetUsername, SetFacebookId) or is read from UserManager. Unlike TeamService, failed
 * input checks here return silently. The callback is never called in that case, so a caller
 * waiting on it gets no answer.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.Http {
	public class UserService : Manager<UserService> {
		
		private static string ServiceEndpoint => RequestRunner.BaseURL + "/user";

        public void LogIn(string token, RequestRunner.RequestFinishedHandler<User> callback)
        {
            if(string.IsNullOrEmpty(token))
            {
                return;
            }

            // The login body also carries Unity's runtime platform name and the device model
            // reported by SystemInfo.
            var postParams = new LoginParams { token = token, platform = Application.platform.ToString(), device = SystemInfo.deviceModel };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/logIn", postParams, callback));

        }

        public void SetUsername(string username, string token, RequestRunner.RequestFinishedHandler<User> callback)
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(token))
            {
                return;
            }

            var postParams = new SetUsernameParams { username = username, token = token };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/setUsername", postParams, callback));
        }

        public void SetFacebookId(string fbId, string token, RequestRunner.RequestFinishedHandler<User> callback)
        {
            if (string.IsNullOrEmpty(fbId) || string.IsNullOrEmpty(token))
            {
                return;
            }

            var postParams = new SetFacebookIdParams { fbId = fbId, token = token };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/setFacebookId", postParams, callback));
        }

        public void SetKickStats(int accuracy, int perfectRatio, RequestRunner.RequestFinishedHandler<User> callback)
        {
            // Nothing is checked here: the token is read from UserManager as it stands and is sent
            // even when empty.
            var postParams = new SetKickStatsParams { accuracy = accuracy, perfectRatio = perfectRatio, token = UserManager.Instance.Token };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/setKickStats", postParams, callback));
        }

        public void SetLastStage(int stage, RequestRunner.RequestFinishedHandler<User> callback)
        {
            var token = UserManager.Instance.Token;
            // Stage numbers start at 1. Stage 0, or a missing token, sends nothing, while stage 1
            // with a token is posted.
            if(stage < 1 || string.IsNullOrEmpty(token))
            {
                return;
            }
            var postParams = new SetLastStageParams { stage = stage, token = token };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/setLastStage", postParams, callback));
        }

        public void LogInappPurchase(string inappType)
        {
            var token = UserManager.Instance.Token;
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(inappType))
            {
                return;
            }

            var postParams = new LogInappPurchaseParams { inappType = inappType, token = token };
            // The handler is null, so ProcessResponse returns before parsing the reply or updating
            // ServerRunning. Only a timeout still has an effect here, because ProcessTimeout marks
            // the server as not running. The User type argument is spelled out because no callback
            // is there to fix T.
            StartCoroutine(RequestRunner.Instance.SendAndReceive<User>(ServiceEndpoint + "/logInappPurchase", postParams, null));
        }

		public void GetFacebookFriends(string[] fbIds, RequestRunner.RequestFinishedHandler<UserResult[]> callback)
		{
            // An empty id array returns before any request, and no callback follows.
            if (fbIds.Length == 0)
            {
                return;
            }
            var postParams = new GetFacebookFriendsParams { fbIds = fbIds};
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/getFacebookFriends", postParams, callback));
        }

        public void GetUserStats(long userId, RequestRunner.RequestFinishedHandler<UserStats> callback)
        {
            // Any userId is accepted, and no token is sent with this lookup.
            var postParams = new GetUserStatsParams { userId = userId };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/getUserStats", postParams, callback));
        }
    }
}
