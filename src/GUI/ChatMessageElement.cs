/*
 * Fills one row of a scrolled chat list from a ChatMessage. It first hides the three templates and
 * then fills and shows one: system, own or other. Own messages are those whose UserId equals the
 * current user's id. Each branch sets its own fields and a relative "ago" label through SetSentAt.
 */
using System;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class ChatMessageElement : ScrolledListElement<ChatMessage>
	{
		protected const string SENT_AT_CODE = "ago";
		protected const string ME_CODE = "me";

		[Header("Message templates")]
		[SerializeField] protected Transform _myMsgTemplate;
		[SerializeField] protected Transform _otherMsgTemplate;
		[SerializeField] protected Transform _systemMsgTemplate;
		[SerializeField] protected Transform _matchResultMsgTemplate;
		[Header("Others message vars")]
		[SerializeField] protected MemberTitleIcon _titleIco;
		[SerializeField] protected UserAvatar _avatar;
		[SerializeField] protected Text _author;
		[SerializeField] protected Text _message;
		[SerializeField] protected TextMeshProUGUI _sentAt;
		[Header("My message vars")]
		[SerializeField] protected MemberTitleIcon _myTitleIco;
		[SerializeField] protected Text _myMessage;
		[SerializeField] protected TextMeshProUGUI _mySentAt;
		[SerializeField] protected Text _myAuthor;
		[SerializeField] protected LoadingIndicator _loadingIndicator;
		[SerializeField] protected Image _messageNotSentIndicator;

		[Header("System message vars")]
		[SerializeField] protected Text _systemMessage;
		[SerializeField] protected TextMeshProUGUI _systemSentAt;
		[SerializeField] protected Image _icon;

		public override void SetData(ChatMessage msg, Transform parentTransform)
		{
			base.SetData(msg, parentTransform);
			// Hiding first matters if SetData runs again on the same element with a message of
			// another type, because the earlier template would otherwise stay visible.
			HideAll();
			switch (msg.Type)
			{
				case MessageType.SystemMessage:
					SetSystemMessage(msg);
					break;
				case MessageType.MatchResultMessage:
					break;
				default:
					// Ownership is decided by user id, not by the displayed name.
					if (msg.UserId == Manager<UserManager>.Instance.UserId)
					{
						SetMyMessage(msg);
					}
					else
					{
						SetOtherMessage(msg);
					}
					break;
			}
		}

		private void SetMyMessage(ChatMessage msg)
		{
			_myMessage.text = msg.StrippedBody;			
			SetSentAt(_mySentAt, msg);
			_myTitleIco.SetIcon(Manager<TeamManager>.Instance.GetTeamMember(msg.UserId).Role);
			_myAuthor.text = LocalizationManager.GetLocalizedText(ME_CODE);
			_myMsgTemplate.Show();
			// Both status markers are reset before the flags are read, so nothing carries over
			// from earlier data. A message with both IsSending and SendingFailed set shows both.
			_loadingIndicator.Hide();
			_messageNotSentIndicator.Hide();
			if (msg.IsSending)
				_loadingIndicator.On();

			if (msg.SendingFailed)
				_messageNotSentIndicator.Show();
		}

		private void SetOtherMessage(ChatMessage msg)
		{
			var avatarMember = Manager<TeamManager>.Instance.GetTeamMember(msg.UserId);
			// If the author is not found among team members, the title icon and avatar keep
			// whatever they held before, while name, body and time are still filled.
			if (avatarMember != null)
			{
				_titleIco.SetIcon(avatarMember.Role);
				_avatar.SetData(avatarMember, _avatar.transform.parent);
			}

			_author.text = msg.UserName;
			_message.text = msg.StrippedBody;
			SetSentAt(_sentAt, msg);
			_otherMsgTemplate.Show();
		}

		private void SetSystemMessage(ChatMessage msg)
		{
			// Body is used both as a localization key and as the sprite id below. A non-empty
			// UserName is uppercased and fills {0}, so localized "{0} joined" with name "xy"
			// becomes "XY joined".
			if (string.IsNullOrEmpty(msg.UserName))
				_systemMessage.text = LocalizationManager.GetLocalizedText(msg.Body);
			else
				_systemMessage.text = string.Format(LocalizationManager.GetLocalizedText(msg.Body), msg.UserName.ToUpper());
			SetSentAt(_systemSentAt, msg);
			_icon.sprite = SpriteDictionary.GetById(msg.Body);
			_systemMsgTemplate.Show();
		}

		private void SetSentAt(TextMeshProUGUI sentAt, ChatMessage msg)
		{
			// The localized "ago" text is the format, and its argument is the elapsed time since
			// SentAtParsed, measured from UnbiasedTime.
			sentAt.text = string.Format(LocalizationManager.GetLocalizedText(SENT_AT_CODE), (UnbiasedTime.Instance.Now() - msg.SentAtParsed).ToFormattedString(1));
		}

		private void HideAll()
		{
			_myMsgTemplate.Hide();
			_otherMsgTemplate.Hide();
			_systemMsgTemplate.Hide();
		}
	}
}
