using UnityEngine;
using Zalvevex;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.GUI;
using UnityEngine.UI;
using Zalvevex.Http;

namespace Host
{
    /// <summary>
    /// The online part of the boot scene: the server's services and the managers of the account,
    /// teams, matches, chat, friends, Facebook and remote config, and the debug console commands.
    /// </summary>
    public static partial class BootScene
    {
        public static GameObject Online { get; private set; }

        static partial void BuildOnline()
        {
            NetworkManager.PingAddress = "127.0.0.1";
            // A fresh start, as a new process has it: no listeners of a previous run's (destroyed) objects.
            NetworkManager.OnConnectionStatusChanged = new BetterEvent<bool>();
            Child(Root, "OnlineManagers", typeof(RequestRunner), typeof(UserService), typeof(TeamService),
                typeof(ChatService), typeof(ConfigService), typeof(NetworkManager), typeof(RequestBuffer),
                typeof(ScoreBuffer), typeof(UserManager), typeof(TeamManager), typeof(MatchManager),
                typeof(MatchAwardManager), typeof(ChatManager), typeof(FacebookManager), typeof(FriendsManager),
                typeof(RemoteConfigManager));

            // The screens of the online jobs are panels of the menu canvas.
            Online = Child(Root.transform.Find("Menu").gameObject, "Online");

            var username = Child(Online, "SetUsername", typeof(CanvasGroup), typeof(RawImage), typeof(SetUsernamePanel));
            var panel = username.GetComponent<SetUsernamePanel>();
            // The name field sits under its validator, which finds it among its children.
            username.transform.Find("name").SetParent(username.transform.Find("validator"), false);
            username.transform.Find("fbButton").gameObject.AddComponent<Button>();

            // Team creation at its coin price; a player without a name picks one first.
            var create = Child(Online, "CreateTeam", typeof(CreateTeamPanel));
            Object.Destroy(create.transform.Find("setUsernamePanel").gameObject);
            Set(create.GetComponent<CreateTeamPanel>(), "_setUsernamePanel", panel);
            create.transform.Find("teamName").SetParent(create.transform.Find("validator"), false);

            // The team chat: messages from the row prefab, the filter toggles reload the list.
            var chat = Child(Online, "Chat", typeof(ChatPanel));
            var messages = chat.transform.Find("messagesList").GetComponent<ChatMessageList>();
            Object.Destroy(messages.transform.Find("elementPrefab").gameObject);
            var message = Child(messages.gameObject, "Message", typeof(ChatMessageElement));
            Set(messages, "_elementPrefab", message.GetComponent<ChatMessageElement>());
            // The chat window that the panel shows is the message list itself.
            Object.Destroy(chat.transform.Find("chatWindow").gameObject);
            Set(chat.GetComponent<ChatPanel>(), "_chatWindow", messages.transform);
            foreach (var toggle in messages.GetComponentsInChildren<Toggle>(true))
                toggle.onValueChanged.AddListener(on => messages.Reload());

            // The new-message badge of the team chat.
            Child(Online, "ChatBadge", typeof(ChatAchtung));

            // Friends' high scores (of the endless results), one row per friend made from the row prefab.
            var friends = Child(Online, "FriendsHighscores", typeof(ScrollRect), typeof(FriendHighscoreList));
            Object.Destroy(friends.transform.Find("elementPrefab").gameObject);
            var row = Child(friends, "Row", typeof(FriendHighscoreElement));
            Object.Destroy(row.transform.Find("userDetails").gameObject);
            Set(row.GetComponent<FriendHighscoreElement>(), "_userDetails", null);
            Set(friends.GetComponent<FriendHighscoreList>(), "_elementPrefab", row.GetComponent<FriendHighscoreElement>());

            Child(Online, "ConnectFacebook", typeof(Button), typeof(ConnectFacebookButton));
            var logout = Child(Online, "LogOutFromFacebook", typeof(Button), typeof(LogOutFromFbButton));
            logout.GetComponent<Button>().onClick.AddListener(logout.GetComponent<LogOutFromFbButton>().OnClick);
        }
    }
}
