using UnityEngine;
using Zalvevex;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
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
            Child(Root, "OnlineManagers", typeof(RequestRunner), typeof(UserService), typeof(TeamService),
                typeof(ChatService), typeof(ConfigService), typeof(NetworkManager), typeof(RequestBuffer),
                typeof(ScoreBuffer), typeof(UserManager), typeof(TeamManager), typeof(MatchManager),
                typeof(MatchAwardManager), typeof(ChatManager), typeof(FacebookManager), typeof(FriendsManager),
                typeof(RemoteConfigManager), typeof(ConsoleCommands));

            // The screens of the online jobs, on a canvas with its own panel manager, and the modal
            // windows they push (team created, team left, errors), made from one window prefab.
            Online = Child(Root, "Online", typeof(Canvas), typeof(PanelManager));
            Set(Online.GetComponent<PanelManager>(), "_firstOpen", null);
            var modals = Child(Root, "OnlineModals");
            var window = Child(modals, "ModalWindow", typeof(Panel), typeof(ModalWindow));
            window.SetActive(false);
            modals.AddComponent<ModalManager>();
            Set(modals.GetComponent<ModalManager>(), "_windowPrefab", window.GetComponent<ModalWindow>());
        }
    }
}
