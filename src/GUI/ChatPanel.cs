/*
 * Shows the team chat. On enable it subscribes to chat-manager and network events, tells the chat
 * manager that messages were shown, and builds the view. LoadView hides every element and then
 * shows one of two layouts: the message list, with a loading indicator or empty-state text, or a
 * not-in-team text. Downloaded and sent messages refresh the list, and losing the connection hides
 * everything and shows the connection message.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DG.Tweening;

using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;

namespace Zalvevex.GUI
{
    public class ChatPanel : Base
    {
        public const string NO_RECENT_MESSAGES_CODE = "chat_bait";
        public const string NO_TEAM = "NonTeam";

        [SerializeField]
        protected Button _sendButton;
        [SerializeField]
        protected ChatMessageList _messagesList;
        [SerializeField]
        protected InputField _inputField;
        [SerializeField]
        protected LoadingIndicator _loadingIndicator;
        [SerializeField]
        protected TextMeshProUGUI _noMessages;
        [SerializeField]
        protected Transform _chatWindow;
        [SerializeField]
        protected ConnectionErrorIndicator _noInternet;

        protected void OnEnable()
        {
            // Handlers are added on every enable and refresh the list when messages arrive or are
            // sent.
            ChatManager.Instance.NewMessagesDownloaded.Add(Instance_NewMessagesDownloaded);
            ChatManager.Instance.MessageSent.Add(Instance_MessageSent);
            ChatManager.Instance.MessagesDownloadedSuccessfully.Add(Instance_MessagesDownloadedSuccessfully);
            NetworkManager.OnConnectionStatusChanged.Add(NetworkManager_OnConnectionStatusChanged);
            // Reports to the chat manager that messages were displayed before the view is rebuilt.
            ChatManager.Instance.SendChatMessagesShown();
            LoadView();
        }

        private void Instance_MessagesDownloadedSuccessfully()
        {
            // Reloads only while the indicator is on, which LoadView arranges when old messages
            // were not yet downloaded; later successful downloads leave the view alone.
            if (_loadingIndicator.IsOn)
            {
                LoadView();
                _loadingIndicator.Hide();
            }
        }

        private void NetworkManager_OnConnectionStatusChanged(bool isConnection)
        {
            // Only the loss of connection is handled here; a true status does not rebuild the
            // view.
            if (!isConnection)
            {
                HideAll();
                _noInternet.SetConnectionMessage();
            }
        }
        private void HideAll()
        {
            _chatWindow.Hide();
            _noMessages.Hide();
            _loadingIndicator.Hide();
            _messagesList.Hide();
        }

        private void Instance_MessageSent(List<ChatMessage> obj)
        {
            // The list now has content, so the empty-state text and spinner are cleared.
            _messagesList.LoadView(obj);
            _noMessages.Hide();
            _loadingIndicator.Hide();
        }

        private void Instance_NewMessagesDownloaded(List<ChatMessage> obj)
        {
            _messagesList.LoadView(obj);
            // The list updates even when the panel is inactive, but messages are reported as shown
            // only while it is active and enabled.
            if (isActiveAndEnabled)
            {
                ChatManager.Instance.SendChatMessagesShown();
            }
        }

        public void LoadView()
        {
            // Starting from everything hidden lets each branch show just its own elements.
            HideAll();
            // A false result stops here with all chat elements hidden, leaving only what the
            // connection indicator displays.
            if(!_noInternet.SetConnectionMessage())
            {
                return;
            }
            if (TeamManager.Instance.UserInTeam)
            {
                // Clearing first keeps repeated LoadView calls from stacking several Send
                // listeners on the button.
                _sendButton.onClick.RemoveAllListeners();
                _sendButton.onClick.AddListener(() => Send());
                _messagesList.LoadView(ChatManager.Instance.Messages);
                // Until old messages are downloaded the spinner shows; after that, an empty
                // message list shows the localized no-recent-messages text.
                if(!ChatManager.Instance.OldMessagesDownloaded)
                {
                    _loadingIndicator.Show();
                }
                else if(ChatManager.Instance.Messages.Count == 0)
                {
                    _noMessages.text = LocalizationManager.GetLocalizedText(NO_RECENT_MESSAGES_CODE);
                    _noMessages.Show();
                }
                _chatWindow.Show();
            }
            else
            {
                _noMessages.text = LocalizationManager.GetLocalizedText(NO_TEAM);
                _noMessages.Show();
            }
        }

        void Send()
        {
            ChatManager.Instance.Send(_inputField.text);
            // The field is cleared right after its text is handed to the chat manager.
            _inputField.text = string.Empty;
        }
    }
}
