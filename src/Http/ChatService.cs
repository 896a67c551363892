/*
 * Reads and posts chat messages on BaseURL/chat through RequestRunner. Each call starts a
 * coroutine on this manager that POSTs a JSON body and later gives the callback an error string or
 * the parsed result. Messages are fetched either by a span of days or by count, the latter
 * optionally limited to messages newer than a given time.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Zalvevex.Http {
	public class ChatService : Common.Manager<ChatService>
    {
        static string ServiceEndpoint => RequestRunner.BaseURL + "/chat";

        public void GetMessagesByDays(long channelId, int daysNo, RequestRunner.RequestFinishedHandler<ChatMessage[]> callback)
        {
            var postParams = new GetMessageByDaysParams { channelId = channelId, days = daysNo };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/getMessagesByDays", postParams, callback));
        }

        public void GetMessagesByCount(long channelId, int count, DateTime newerThan, RequestRunner.RequestFinishedHandler<ChatMessage[]> callback)
        {
            object postParams = null;
            // default(DateTime) stands for no lower bound, so a params type without newerThan is
            // used and the body carries no such field. Otherwise the time is written with the "s"
            // pattern, yyyy-MM-ddTHH:mm:ss, in invariant culture and with no offset.
            if (newerThan != default(DateTime))
            {
                postParams = new GetMessagesByCountParams
                {
                    channelId = channelId,
                    count = count,
                    newerThan = newerThan.ToString("s", CultureInfo.InvariantCulture)
                };
            }
            else
            {
                postParams = new GetMessagesByCountNoDateParams
                {
                    channelId = channelId,
                    count = count
                };
            }
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/getMessagesByCount", postParams, callback));
        }

        public void SendNew(long channelId, string message, RequestRunner.RequestFinishedHandler<Result> callback)
        {
            // The author name and user id are taken from UserManager when the call is made, not
            // from the caller.
            var postParams = new SendNewParams { author = UserManager.Instance.UserName, userId = UserManager.Instance.UserId, message = message, channelId = channelId };
            StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/sendMessage", postParams, callback));
        }
    }
}
