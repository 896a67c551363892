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
                typeof(RemoteConfigManager), typeof(PushService));

            // The online screens are panels of the menu canvas.
            Online = Child(Root.transform.Find("Menu").gameObject, "Online");

            var username = Child(Online, "SetUsername", typeof(CanvasGroup), typeof(RawImage), typeof(SetUsernamePanel));
            var panel = username.GetComponent<SetUsernamePanel>();
            // The name field sits under its validator, which finds it among its children.
            username.transform.Find("name").SetParent(username.transform.Find("validator"), false);
            username.transform.Find("fbButton").gameObject.AddComponent<Button>();
            Get<Button>(panel, "_cancelButton").gameObject.AddComponent<BackButton>();

            // A finished match's alert waits for the tap that claims its awards.
            Add(Root.transform.Find("Prefabs/matchAlertAnimation").gameObject, new[] { typeof(Clickable), typeof(WaitForClick) });

            // The league screen, a panel that the contest mode's button opens: the team's match and
            // members with the top teams, or the teams to join, find and create.
            Set(Child(Gameplay.transform.Find("Modes").gameObject, "Contest", typeof(ContestMode)).GetComponent<ContestMode>(), "_sceneName", "Contest");
            var league = Child(Online, "League", typeof(CanvasGroup), typeof(RawImage), typeof(BlurredPanel), typeof(LeagueView));
            // The push sign-up sends the logged-in player's id: it starts with the team screens, online.
            Child(league, "PushNotifications", typeof(PushNotifications));
            var open = Child(Root.transform.Find("Menu/MainMenu/MainPanel/Tabs/HomeTab").gameObject, "LeagueButton", typeof(Image), typeof(Button), typeof(GameModeButton), typeof(OpenPanelButton));
            open.GetComponent<GameModeButton>().mode = Mode.Contest;
            Link(open.GetComponent<OpenPanelButton>(), "_panel", league.GetComponent<BlurredPanel>());
            var back = Child(league, "BackButton", typeof(Image), typeof(Button), typeof(GameModeButton), typeof(OpenPanelButton), typeof(BackButton));
            back.GetComponent<GameModeButton>().mode = Mode.MainMenu;
            Link(back.GetComponent<OpenPanelButton>(), "_panel", Root.transform.Find("Menu/MainMenu/MainPanel").GetComponent<MainPanel>());
            var view = league.GetComponent<LeagueView>();
            Link(view, "_tabPanel", league.GetComponent<BlurredPanel>());
            var inTeam = Child(league, "InTeam", typeof(LeagueUserInTeam));
            Link(view, "_userInTeamView", inTeam.GetComponent<LeagueUserInTeam>());
            var info = inTeam.transform.Find("teamChart").gameObject;
            var members = List<TeamMembersList, TeamMembersElement>(info, "Members").GetComponent<TeamMembersList>();
            Link(info.GetComponent<TeamInfoPanel>(), "_members", members);
            // A member's row opens the player's card from its info button, as the scene's button event calls InfoClick.
            var card = Child(Online, "UserDetails", typeof(CanvasGroup), typeof(RawImage), typeof(UserDetailsPanel)).GetComponent<UserDetailsPanel>();
            Get<Button>(card, "_closeButton").gameObject.AddComponent<BackButton>();
            var memberRow = members.transform.Find("Row");
            Object.DestroyImmediate(memberRow.Find("userDetails").gameObject);
            Link(memberRow.GetComponent<TeamMembersElement>(), "_userDetails", card);
            Child(memberRow.gameObject, "info", typeof(Image), typeof(Button));
            RowButton(members, "info", row => row.InfoClick);
            // The privacy toggle hides its holder from anyone but the leader.
            Child(Child(info, "Privacy"), "Private", typeof(Toggle), typeof(ChangeIsPrivateToggle));
            Child(info, "Leave", typeof(Button), typeof(LeaveTeamButton));
            List<TopTeamsList, TopTeamsElement>(inTeam, "TopTeams");
            // The match of two teams: a name and a score label each, the slider in percent.
            var match = inTeam.transform.Find("teamMatch").GetComponent<TeamMatchView>();
            Set(match, "_teamsName", new[] { Child(match.gameObject, "name1", typeof(Text)).GetComponent<Text>(), Child(match.gameObject, "name2", typeof(Text)).GetComponent<Text>() });
            Set(match, "_teamsScore", new[] { Child(match.gameObject, "score1", typeof(Text)).GetComponent<Text>(), Child(match.gameObject, "score2", typeof(Text)).GetComponent<Text>() });
            Newtonsoft.Json.JsonConvert.PopulateObject(ValuesOf(typeof(Slider), "slider"), Get<Slider>(match, "_slider"));
            // The award a won match brings, and the sounds of the match board.
            Child(inTeam, "MatchAward", typeof(MatchAwardLabel));
            Add(inTeam.transform.Find("teamScoresPanel").gameObject, new[] { typeof(AudioSource), typeof(SoundPlayer), typeof(ScoreBoardSounds) });
            var notInTeam = Child(league, "NotInTeam", typeof(ScrollRect), typeof(LeagueUserNotInTeam));
            Link(view, "_userNotInTeamView", notInTeam.GetComponent<LeagueUserNotInTeam>());
            var join = notInTeam.GetComponent<LeagueUserNotInTeam>();
            Link(join, "_randomTeams", List<TeamJoinScrollList, TeamElement>(notInTeam, "RandomTeams").GetComponent<TeamJoinScrollList>());
            var friendsTeams = List<TeamJoinScrollList, TeamElement>(notInTeam, "FriendsTeams").GetComponent<TeamJoinScrollList>();
            Set(friendsTeams, "_source", TeamJoinScrollList.Source.FriendsTeams);
            Link(join, "_friendsTeams", friendsTeams);
            var find = notInTeam.transform.Find("findTeam").gameObject;
            find.transform.Find("teamName").SetParent(find.transform.Find("validator"), false);
            var found = Child(Online, "FindResults", typeof(CanvasGroup), typeof(RawImage), typeof(FindResultsPanel));
            Link(find.GetComponent<FindTeamPanel>(), "_findResultPanel", found.GetComponent<FindResultsPanel>());
            Get<Button>(found.GetComponent<FindResultsPanel>(), "_closeButton").gameObject.AddComponent<BackButton>();
            Link(found.GetComponent<FindResultsPanel>(), "_openOnExit", league.GetComponent<BlurredPanel>());
            var results = List<TeamJoinScrollList, TeamElement>(found, "Teams").GetComponent<TeamJoinScrollList>();
            Link(found.GetComponent<FindResultsPanel>(), "_teamList", results);
            Set(results, "_source", TeamJoinScrollList.Source.SearchResults);
            Link(results, "_searchName", find.transform.Find("validator/teamName").GetComponent<InputField>());

            // Team creation at its coin price; a player without a name picks one first.
            var create = notInTeam.transform.Find("createTeam").gameObject;
            Add(create, new[] { typeof(CreateTeamPanel) });
            Link(create.GetComponent<CreateTeamPanel>(), "_setUsernamePanel", panel);
            // The name is asked for on the league's way to a team, and it goes back there.
            Object.DestroyImmediate(Get<Panel>(panel, "_openOnExit").gameObject);
            Link(panel, "_openOnExit", league.GetComponent<BlurredPanel>());
            foreach (var team in Online.GetComponentsInChildren<TeamElement>(true))
            {
                Link(team, "_setUsernamePanel", panel);
                var joinButton = Get<Button>(team, "_joinButton");
                joinButton.image = joinButton.gameObject.AddComponent<Image>();
            }
            create.transform.Find("teamName").SetParent(create.transform.Find("validator"), false);

            // The team chat, in the league's team view: messages from the row prefab, the filter toggles reload the list.
            var chat = Child(inTeam, "Chat", typeof(ChatPanel));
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

            // Friends' high scores, in the endless results' best-scores tab, one row per friend made from the row prefab.
            var friends = Child(Gameplay.transform.Find("Canvas/FreeModeResultPanel/Tabs/BestScoresTab").gameObject, "FriendsHighscores", typeof(ScrollRect), typeof(FriendHighscoreList));
            Object.Destroy(friends.transform.Find("elementPrefab").gameObject);
            var row = Child(friends, "Row", typeof(FriendHighscoreElement));
            Object.Destroy(row.transform.Find("userDetails").gameObject);
            Set(row.GetComponent<FriendHighscoreElement>(), "_userDetails", null);
            Set(friends.GetComponent<FriendHighscoreList>(), "_elementPrefab", row.GetComponent<FriendHighscoreElement>());

            Child(Online, "ConnectFacebook", typeof(Button), typeof(ConnectFacebookButton));
            // The player's Facebook name and photo.
            var facebook = Child(Online, "FacebookData", typeof(FacebookData));
            Child(facebook, "photo", typeof(Image));
            Child(facebook, "name", typeof(Text));
            var logout = Child(Online, "LogOutFromFacebook", typeof(Button), typeof(LogOutFromFbButton));
            logout.GetComponent<Button>().onClick.AddListener(logout.GetComponent<LogOutFromFbButton>().OnClick);
        }

        /// <summary>The button of each row of the list calls the row's method, as the row prefab's
        /// button event does (copies of a row here keep no listeners).</summary>
        static void RowButton<TData, TRow>(ScrolledList<TData, TRow> list, string button, System.Func<TRow, UnityEngine.Events.UnityAction> call) where TRow : Component
        {
            list.OnViewLoaded += () =>
            {
                foreach (var row in list.GetComponentsInChildren<TRow>(true))
                {
                    var onClick = row.transform.Find(button).GetComponent<Button>().onClick;
                    onClick.RemoveAllListeners();
                    onClick.AddListener(call(row));
                }
            };
        }

        /// <summary>A list with its row prefab, made from the row's own object.</summary>
        static GameObject List<TList, TRow>(GameObject parent, string name) where TList : Component where TRow : Component
        {
            var list = Child(parent, name, typeof(TList));
            Link(list.GetComponent<TList>(), "_elementPrefab", Child(list, "Row", typeof(TRow)).GetComponent<TRow>());
            return list;
        }
    }
}
