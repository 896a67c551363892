/*
 * Holds one chat message, either received from the server or built locally before it is sent.
 * Server messages carry their send time as an ISO string, which SentAtParsed parses into local
 * time on first read. CreateMyMessage skips that string: it sets the parsed time from the unbiased
 * clock, marks the message as sending, and takes the channel, user id and name from the team and
 * user managers.
 */
using System;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.Http
{
    [Serializable]
    public class ChatMessage
    {
        public long ChannelId { get; set; }
        public string Body { get; set; }
        public string UserName { get; set; }

		public string SentAt { get; set; }
        public long UserId { get; set; }
        public MessageType Type { get; set; }

        //Client only
        public bool IsSending { get; set; }
        public bool SendingFailed { get; set; }

        private DateTime _sentAtParsed;

        public ChatMessage()
        {
            
        }

        public ChatMessage(string userName, string message, long channelId)
        {
            UserName = userName;
            Body = message;
            ChannelId = channelId;
        }
        
        /// <summary>
        /// Reverses percent-encoding in Body, so "hi%20there" reads as "hi there".
        /// </summary>
        public string StrippedBody { get { return Uri.UnescapeDataString(Body); } }

        public DateTime SentAtParsed
        {
            get
            {
                // default(DateTime) means "not parsed yet"; while SentAt is null the result stays
                // default, so this check repeats on every read.
                if (_sentAtParsed == default(DateTime))
                {
                    _sentAtParsed = SentAt != null
                        ? SentAt.IsoStrToDateTime().ToLocalTime()
                        : default(DateTime);
                }
                return _sentAtParsed;
            }
            set { _sentAtParsed = value; }
        }

        public static ChatMessage CreateMyMessage(string message)
        {
            return new ChatMessage()
            {
                IsSending = true,
                Body = message,
                ChannelId = TeamManager.Instance.CurrentTeamId,
                Type = MessageType.UserMessage,
                UserId = UserManager.Instance.UserId,
                UserName = UserManager.Instance.UserName,
                SentAtParsed = UnbiasedTime.Instance.Now()
            };
        }
    }
}
