using System;
using System.Collections.Generic;
using System.Linq;
using Zalvevex.Common;
using Zalvevex.Http;
using UnityEngine;

namespace Zalvevex
{
	/// <summary>
	/// The team chat: the messages of the user's team channel (the team id), newest first. On joining a
	/// team the last days of messages are downloaded, then new ones every refresh interval; sent
	/// messages show at once and are marked when the server confirms or refuses them.
	/// </summary>
	public class ChatManager : Manager<ChatManager>
	{
		[SerializeField] protected int _daysToDownload = 7;
		[SerializeField] protected int _newMessagesCount = 50;
		[SerializeField] protected float _refreshInterval = 10f;

		/// <summary>Messages from others arrived; the argument is the whole list.</summary>
		public BetterEvent<List<ChatMessage>> NewMessagesDownloaded = new BetterEvent<List<ChatMessage>>();
		/// <summary>A message of the user was added or its sending ended; the argument is the whole list.</summary>
		public BetterEvent<List<ChatMessage>> MessageSent = new BetterEvent<List<ChatMessage>>();
		/// <summary>The channel's earlier messages were downloaded.</summary>
		public BetterEvent MessagesDownloadedSuccessfully = new BetterEvent();
		/// <summary>The chat was shown to the user, so its messages count as read.</summary>
		public BetterEvent ChatMessagesShown = new BetterEvent();

		private long _channelId = -1;
		private bool _downloading;

		public List<ChatMessage> Messages { get; private set; }

		public bool OldMessagesDownloaded { get; private set; }

		protected override void Initialize()
		{
			base.Initialize();
			Messages = new List<ChatMessage>();
			Manager<TeamManager>.Instance.TeamUpdated += Instance_TeamUpdated;
			InvokeRepeating("Refresh", _refreshInterval, _refreshInterval);
		}

		private void Instance_TeamUpdated()
		{
			if (Manager<TeamManager>.Instance.CurrentTeamId != _channelId)
			{
				Clear();
				Refresh();
			}
		}

		public void SendChatMessagesShown()
		{
			ChatMessagesShown.Invoke();
		}

		/// <summary>Forgets the channel and its messages (the user left the team).</summary>
		public void Clear()
		{
			Messages.Clear();
			OldMessagesDownloaded = false;
			_channelId = -1;
		}

		/// <summary>
		/// Downloads the earlier messages until that succeeds, then the ones newer than the newest held.
		/// </summary>
		private void Refresh()
		{
			if (_downloading || !Manager<TeamManager>.Instance.UserInTeam)
			{
				return;
			}
			_channelId = Manager<TeamManager>.Instance.CurrentTeamId;
			long channel = _channelId;
			_downloading = true;
			if (!OldMessagesDownloaded)
			{
				Manager<ChatService>.Instance.GetMessagesByDays(channel, _daysToDownload, (error, result) =>
				{
					_downloading = false;
					if (string.IsNullOrEmpty(error) && result != null && channel == _channelId)
					{
						Merge(result);
						OldMessagesDownloaded = true;
						MessagesDownloadedSuccessfully.Invoke();
					}
				});
				return;
			}
			var newest = Messages.FirstOrDefault(m => m.SentAt != null);
			var newerThan = newest != null ? newest.SentAtParsed.ToUniversalTime() : default(DateTime);
			Manager<ChatService>.Instance.GetMessagesByCount(channel, _newMessagesCount, newerThan, (error, result) =>
			{
				_downloading = false;
				if (string.IsNullOrEmpty(error) && result != null && channel == _channelId && Merge(result))
				{
					NewMessagesDownloaded.Invoke(Messages);
				}
			});
		}

		/// <summary>
		/// Adds the downloaded messages not held yet; a sent message of the user that comes back replaces
		/// its local copy. True if a message of someone else was added.
		/// </summary>
		private bool Merge(IEnumerable<ChatMessage> downloaded)
		{
			bool added = false;
			foreach (var message in downloaded)
			{
				if (Messages.Any(m => m.SentAt == message.SentAt && m.UserId == message.UserId && m.Body == message.Body))
				{
					continue;
				}
				var local = Messages.LastOrDefault(m => m.SentAt == null && !m.SendingFailed && m.UserId == message.UserId && m.Body == message.Body);
				if (local != null)
				{
					Messages.Remove(local);
				}
				else if (message.UserId != Manager<UserManager>.Instance.UserId)
				{
					added = true;
				}
				Messages.Add(message);
			}
			var sorted = Messages.OrderByDescending(m => m.SentAtParsed).ToList();
			Messages.Clear();
			Messages.AddRange(sorted);
			return added;
		}

		/// <summary>
		/// Sends the text to the team channel; empty text is not sent.
		/// </summary>
		public void Send(string text)
		{
			if (string.IsNullOrEmpty(text) || text.Trim().Length == 0 || !Manager<TeamManager>.Instance.UserInTeam)
			{
				return;
			}
			var message = ChatMessage.CreateMyMessage(Uri.EscapeDataString(text));
			Messages.Insert(0, message);
			MessageSent.Invoke(Messages);
			Manager<ChatService>.Instance.SendNew(message.ChannelId, message.Body, (error, result) =>
			{
				message.IsSending = false;
				message.SendingFailed = !string.IsNullOrEmpty(error);
				MessageSent.Invoke(Messages);
			});
		}
	}
}
