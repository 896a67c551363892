/*
 * Drives the game end to end against an in-process server, where each test plays frames and issues
 * text commands (click, type, show, console, key, network) through Program.Run, then checks both
 * the client managers and the server's JSON Snapshot. Until is the shared wait: it advances frames
 * until a condition holds and fails the test if it never does. Helpers such as OtherPlayer,
 * TeamWithWelcome and TeamInAMatch build other players, teams and matches by calling server routes
 * directly, so only the player under test goes through the client. Unique names keep tests apart
 * on server state they share. Tests that need an online player call LoggedIn first, which waits
 * until login, team info and game modes are ready.
 */
using System;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using Xunit;
using Zalvevex;
using Zalvevex.Common;
using Zalvevex.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    public class OnlineTests
    {
        /// <summary>Plays frames (with real time for the server's answers) until the condition holds;
        /// on a busy machine, more frames while 20 s of real time have not passed.</summary>
        static void Until(Func<bool> done, int frames = 2000)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // The loop ends once the condition holds, or once both budgets are spent, whichever
            // comes later. On a fast machine 2000 frames may take 2 s, and the loop still runs
            // until 20 s have passed. On a slow one 20 s may pass after 800 frames, and it keeps
            // going to 2000.
            for (int i = 0; !done() && (i < frames || clock.Elapsed.TotalSeconds < 20); i++) Program.Frames(1);
            // The condition is checked once more, so a timeout fails the test instead of falling
            // through silently.
            Assert.True(done());
        }

        static string Unique(string prefix)
        {
            // The "N" format prints the GUID without hyphens, and 8 of its hex characters are
            // kept. For example, "kid" gives an 11-character name. Tests that share the server's
            // users and teams therefore never collide on a name.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        static JObject ServerUser(string token)
        {
            // First throws when no user has the token. ServerTeam below uses FirstOrDefault
            // instead, so it returns null for a team name the server does not hold yet.
            return (JObject)BootScene.Server.Snapshot()["users"].First(u => (string)u["Token"] == token);
        }

        static JObject ServerTeam(string name)
        {
            return (JObject)BootScene.Server.Snapshot()["teams"].FirstOrDefault(t => (string)t["Name"] == name);
        }

        /// <summary>Another player, straight on the server: logged in with a name.</summary>
        static string OtherPlayer(string name)
        {
            string token = Unique("tok");
            int status;
            // The JSON is built by concatenation, so the token and name must not contain quotes or
            // backslashes. Unique values and the fixed prefixes meet this. The login has to come
            // first, because setUsername finds its user by the token. The status codes are
            // ignored.
            BootScene.Server.Call("/user/logIn", "{\"token\":\"" + token + "\",\"platform\":\"Android\",\"device\":\"x\"}", out status);
            BootScene.Server.Call("/user/setUsername", "{\"username\":\"" + name + "\",\"token\":\"" + token + "\"}", out status);
            return token;
        }

        static UserManager LoggedIn()
        {
            // Waits until all three are ready (login, team info, game mode manager), because later
            // steps read the team state and switch game modes.
            Play.StartChangelogSeen();
            var user = Manager<UserManager>.Instance;
            Until(() => user.IsLoggedIn && Manager<TeamManager>.Instance.TeamInfoInitialized && GameModeManager.IsInitialized);
            return user;
        }

        [Fact]
        public void StartLogsInAndASetUsernameIsKeptOnTheServer()
        {
            var user = LoggedIn();
            // The token held in memory must be the one persisted under TOKEN_KEY.
            Assert.Equal(user.Token, PersistentStorage.GetString(UserManager.TOKEN_KEY));
            string name = Unique("kid");
            // "pending" marks that the callback has not run yet. A null error means success, so
            // starting from null would let the wait pass at once.
            string error = "pending";
            user.SetUsername(name, (e, u) => error = e);
            Until(() => error != "pending");
            Assert.Null(error);
            Assert.Equal(name, user.UserName);
            Assert.Equal(name, (string)ServerUser(user.Token)["Name"]);
        }

        [Fact]
        public void AUsernameTakenByAnotherPlayerIsRefused()
        {
            var user = LoggedIn();
            string name = Unique("bob");
            OtherPlayer(name);
            BootScene.Online.transform.Find("SetUsername").GetComponent<SetUsernamePanel>().Open();
            // Twelve frames let the panel open before its field is typed into.
            Program.Frames(12);
            Program.Run("type Boot/Menu/Online/SetUsername/validator/name " + name);
            Program.Run("click Boot/Menu/Online/SetUsername/confirmButton");
            Until(() => Program.Run("show Boot/Menu").Contains("The name could not be set: this name is taken"));
            // The refusal leaves the fresh player's name unset on the client.
            Assert.Null(user.UserName);
        }

        /// <summary>Another player's team, with a welcome message in its chat.</summary>
        static long TeamWithWelcome(out string bob, out string name)
        {
            // The other player creates a public team. Its id is then read back from the snapshot
            // by the unique name. The welcome message is posted with the team id as its channelId,
            // which is how the team's chat channel is addressed.
            bob = OtherPlayer(Unique("bob"));
            name = Unique("T");
            int status;
            BootScene.Server.Call("/team", "{\"token\":\"" + bob + "\",\"teamName\":\"" + name + "\",\"country\":\"Poland\",\"isPrivate\":false}", out status);
            long teamId = (long)ServerTeam(name)["TeamId"];
            BootScene.Server.Call("/chat/sendMessage", "{\"author\":\"bob\",\"userId\":" + (long)ServerUser(bob)["UserId"]
                + ",\"message\":\"welcome\",\"channelId\":" + teamId + "}", out status);
            return teamId;
        }

        [Fact]
        public void AJoinedTeamsChatLoadsAndASentMessageReachesTheServer()
        {
            var user = LoggedIn();
            string bob, name, error = "pending";
            long teamId = TeamWithWelcome(out bob, out name);
            // The player gets a name before joining. A team's join button can open the username
            // panel instead, as the callback test further down shows.
            user.SetUsername(Unique("joe"), (e, u) => error = e);
            Until(() => error != "pending");

            // Found by its name on the league screen and joined.
            var chat = Manager<ChatManager>.Instance;
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/LeagueButton");
            Program.Frames(12);
            // League is the path prefix constant declared further down the class.
            Program.Run("type " + League + "NotInTeam/findTeam/validator/teamName " + name);
            Program.Run("click " + League + "NotInTeam/findTeam/findButton");
            // The show output prints text values in quotes, so matching the quoted name avoids a
            // false hit on a longer name that contains it.
            Until(() => Program.Run("show Boot/Menu/Online/FindResults").Contains("\"" + name + "\""));
            Program.Frames(12);
            // The path clicks the first result row's join button. The unique team name is what
            // makes that row this team.
            Program.Run("click Boot/Menu/Online/FindResults/Teams/container/Row(Clone)/joinButton");
            // Waits for two things: membership, and the chat's download of older messages, which
            // includes the welcome.
            Until(() => Manager<TeamManager>.Instance.UserInTeam && chat.Messages.Any(m => m.StrippedBody == "welcome"));
            Assert.Equal(teamId, (long)ServerUser(user.Token)["TeamId"]);

            // The chat of the league's team view.
            Until(() => GameObject.Find(League + "InTeam/Chat") != null);
            Program.Run("type " + League + "InTeam/Chat/inputField hello team");
            Program.Run("click " + League + "InTeam/Chat/sendButton");
            // Index 0 holds the newest message, which is the one just sent.
            Until(() => !chat.Messages[0].IsSending);
            Assert.False(chat.Messages[0].SendingFailed);
            // The server stores bodies URL-encoded, so the typed "hello team" is held as
            // "hello%20team". The check also ties the message to this user and this team's
            // channel.
            Assert.Contains(BootScene.Server.Snapshot()["messages"],
                m => (string)m["Body"] == "hello%20team" && (long)m["UserId"] == user.UserId && (long)m["ChannelId"] == teamId);

            // Away from the chat, a message posted by a member later comes with the next poll and shows the badge.
            Program.Run("click " + League + "BackButton");
            Program.Frames(12);
            // Marks the current messages as seen, so the badge starts hidden before the next
            // message arrives.
            chat.SendChatMessagesShown();
            Assert.Null(GameObject.Find("Boot/Menu/Online/ChatBadge/achtungImage"));
            int status;
            BootScene.Server.Call("/chat/sendMessage", "{\"author\":\"bob\",\"userId\":" + (long)ServerUser(bob)["UserId"]
                + ",\"message\":\"news\",\"channelId\":" + teamId + "}", out status);
            // The 1000 frames are only the minimum. The 20 s real-time floor still applies while
            // waiting for the next chat poll.
            Until(() => chat.Messages[0].StrippedBody == "news", 1000);
            Assert.NotNull(GameObject.Find("Boot/Menu/Online/ChatBadge/achtungImage"));
            // Marking messages as shown again is what hides the badge.
            chat.SendChatMessagesShown();
            Assert.Null(GameObject.Find("Boot/Menu/Online/ChatBadge/achtungImage"));
        }

        [Fact]
        public void RemoteConfigIsStoredAndTheRewardMultiplierFollowsItAndItsWindow()
        {
            const string key = RemoteConfigManager.APPLY_REWARD_MULTIPLIER_CONFIG_KEY;
            // The config is pulled as the connection comes up at start.
            string data = Play.Start();
            BootScene.Server.SetConfig(key, true);
            Play.Restart(data);
            // A window from day 1 to 7 covers the whole week, so only the config flag decides the
            // result.
            Program.Run("console RewardMultiplierSetTime 1 7");
            Until(() => Manager<RemoteConfigManager>.Instance.ApplyRewardMultiplier);
            // A window that leaves out today turns it off.
            int day = (int)UnbiasedTime.Instance.Now().DayOfWeek;
            if (day == 0) day = 7;
            // day % 7 + 1 is tomorrow: Wednesday 3 gives 4, and Sunday 7 gives 1. A window of only
            // tomorrow excludes today, and the assertion runs right away, so the window is applied
            // when the flag is read.
            Program.Run("console RewardMultiplierSetTime " + (day % 7 + 1) + " " + (day % 7 + 1));
            Assert.False(Manager<RemoteConfigManager>.Instance.ApplyRewardMultiplier);

            // The stored config holds on the next start until the server's new answer replaces it.
            BootScene.Server.SetConfig(key, false);
            Play.Restart(data);
            // The full-week window is set again because the narrow window from before would
            // otherwise hide the stored value.
            Program.Run("console RewardMultiplierSetTime 1 7");
            // Checked with no wait: just after the restart the stored true still applies. The
            // Until that follows then waits for the server's false to replace it.
            Assert.True(Manager<RemoteConfigManager>.Instance.ApplyRewardMultiplier);
            Until(() => !Manager<RemoteConfigManager>.Instance.ApplyRewardMultiplier);
        }

        [Fact]
        public void ConsoleCommandsDoWhatTheySay()
        {
            var user = LoggedIn();
            Program.Run("console ForceLanguage DE");
            Assert.Equal(LocalizationManager.Language.DE, LocalizationManager.CurrentLanguage);
            Program.Run("console SystemLanguage");
            // None falls back to the device language.
            Assert.NotEqual(LocalizationManager.Language.DE, LocalizationManager.CurrentLanguage);

            // The trick's card and the level-up alert with its gems show; the trick is owned.
            var stall = TrickConfig.GetItemsForTrick("Stall").First();
            Assert.False(stall.IsOwned);
            Program.Run("console AddTrick Stall");
            Program.Run("console LevelUpAlert");
            // The new trick's card animation must appear first. The next wait then needs the alert
            // queue empty and the trick owned.
            Until(() => Program.Run("show").Contains("newTrickAnimation(Clone)"));
            Until(() => ShrekinhioAlertManager.Instance.IsEmpty && stall.IsOwned);
            // Exactly 10 gems are expected, so this relies on the balance the fresh start gives
            // plus the level-up alert's gems.
            Until(() => CurrencyManager.Gems == 10);
            Program.Run("console AddAllTricks");
            // AddAllTricks must leave every configured trick owned, not only the one added above.
            Assert.All(TrickConfig.Instance.Items, t => Assert.True(t.IsOwned));

            var rewards = Manager<DailyRewardsManager>.Instance;
            Program.Run("console DailyRewardsSetDelay 60");
            // With a 60 s delay the next reward falls 60 s after the last one.
            Assert.Equal(rewards.LastRewardTime.AddSeconds(60), rewards.NextRewardTime);
            rewards.LastRewardTime = UnbiasedTime.Instance.Now();
            // A reward taken just now is not ready under that delay. DailyRewardsForce must make
            // it ready anyway.
            Assert.False(rewards.isRewardReady);
            Program.Run("console DailyRewardsForce");
            Assert.True(rewards.isRewardReady);
            rewards.RewardNum = 4;
            Program.Run("console DailyRewardsReset");
            // Resetting moves the reward counter back to 1 from the 4 set just before.
            Assert.Equal(1, rewards.RewardNum);

            Program.Run("console FbInit");
            // Init runs before login. The login finishes asynchronously, hence the wait.
            Program.Run("console FbLogin");
            Until(() => user.IsLoggedInToFb);

            Program.Run("console Save");
            // Save writes the stored keys to playerprefs.json under the persistent data path. The
            // token key must appear in that text.
            Assert.Contains(UserManager.TOKEN_KEY, System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.json")));
            Program.Run("console ResetGame");
            // ResetGame removes the stored token.
            Assert.False(PersistentStorage.HasKey(UserManager.TOKEN_KEY));
        }

        [Fact]
        public void TheUsernamePanelSendsOnlyANameItsValidatorAccepts()
        {
            var user = LoggedIn();
            var panel = BootScene.Online.transform.Find("SetUsername").GetComponent<SetUsernamePanel>();
            panel.Open();
            Program.Frames(2);
            var field = GameObject.Find("Boot/Menu/Online/SetUsername/validator/name").GetComponent<InputField>();
            // The text is set on the field directly. The validator must reject "a!", so no request
            // goes out.
            field.text = "a!";
            Program.Run("click Boot/Menu/Online/SetUsername/confirmButton");
            // A fixed wait is used here instead of Until, because the test checks that nothing
            // happens on either the client or the server.
            Program.Frames(20);
            Assert.Null(user.UserName);
            Assert.Null((string)ServerUser(user.Token)["Name"]);

            // The prefix ends in a space, so the accepted name shows that a space passes the
            // validator.
            string name = Unique("Ann ");
            field.text = name;
            Program.Run("click Boot/Menu/Online/SetUsername/confirmButton");
            Until(() => user.UserName == name);
            Assert.Equal(name, (string)ServerUser(user.Token)["Name"]);
            Assert.Contains("content [TextMeshProUGUI] \"Settings saved", Program.Run("show Boot/Menu"));
            // The new name also shows on the player's own row in the friends high scores.
            Assert.Contains("userName [Text] \"" + name + "\"", Play.FriendsHighscores());
        }

        [Fact]
        public void FacebookConnectsLinksTheAccountAndDisconnects()
        {
            var user = LoggedIn();
            Program.Run("click Boot/Menu/Online/ConnectFacebook");
            // Waits until both the Facebook login and the linked id on the user are in place,
            // before comparing that id with the server's.
            Until(() => user.IsLoggedInToFb && user.LoggedUser.FacebookId != null);
            Assert.Equal(user.UserFbID, (string)ServerUser(user.Token)["FacebookId"]);
            Assert.Contains("Connected to Facebook!", Program.Run("show Boot/Menu"));
            // The connect button stays disabled while connected and is enabled again after logging
            // out.
            Assert.False(GameObject.Find("Boot/Menu/Online/ConnectFacebook").GetComponent<Button>().interactable);

            Program.Run("click Boot/Menu/Online/LogOutFromFacebook");
            // No wait is needed: logging out takes effect on the client within the click.
            Assert.False(user.IsLoggedInToFb);
            Assert.True(GameObject.Find("Boot/Menu/Online/ConnectFacebook").GetComponent<Button>().interactable);
        }

        const string League = "Boot/Menu/Online/League/";

        /// <summary>
        /// Twelve frames let the modal window appear before its YES button is clicked.
        /// </summary>
        static void Confirm()
        {
            Program.Frames(12);
            Program.Run("click Boot/Menu/ModalWindow(Clone)/buttonsParent/YES");
        }

        [Fact]
        public void TheLeagueCreatesAPaidTeamShowsItsMembersAndTopTeamsMakesItPrivateAndLeaves()
        {
            var user = LoggedIn();
            var teams = Manager<TeamManager>.Instance;
            string error = "pending";
            user.SetUsername(Unique("cap"), (e, u) => error = e);
            Until(() => error != "pending");
            // Tops the balance up to exactly 600 by adding the difference, so the coin checks
            // below are exact.
            CurrencyManager.AddCoins(600 - CurrencyManager.Coins);
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/LeagueButton");
            Program.Frames(12);
            string name = Unique("Team ");
            GameObject.Find(League + "NotInTeam/createTeam/validator/teamName").GetComponent<InputField>().text = name;
            Program.Run("click " + League + "NotInTeam/createTeam/createButton");
            // The coins are untouched until the creation is confirmed.
            Assert.Equal(600, CurrencyManager.Coins);
            Confirm();
            Until(() => teams.UserInTeam && GameObject.Find(League + "InTeam") != null);
            Assert.Contains("The team is created!", Program.Run("show Boot/Menu"));
            Program.Frames(12);
            Program.Run("click Boot/Menu/ModalWindow(Clone)/buttonsParent/Ok");
            // 500 coins have gone between the confirmation and here: 600 minus 500 leaves 100.
            Assert.Equal(100, CurrencyManager.Coins);
            Assert.Equal(user.UserId, (long)ServerTeam(name)["Admin"]);
            // Both the members list and the top teams must include the new team before its
            // settings are changed.
            Until(() => Program.Run("show " + League + "InTeam").Contains("userName [Text] \"" + user.UserName));
            Until(() => Program.Run("show " + League + "InTeam/TopTeams").Contains("\"" + name + "\""));

            // The same toggle is clicked twice. Each change needs a confirmation, and the server's
            // IsPrivate flag flips each time.
            Program.Run("click " + League + "InTeam/teamChart/Privacy/Private");
            Confirm();
            Until(() => (bool)ServerTeam(name)["IsPrivate"]);
            Program.Frames(12);
            Assert.Contains("Settings saved", Program.Run("show Boot/Menu/ModalWindow(Clone)"));
            Program.Run("click Boot/Menu/ModalWindow(Clone)/closeButton");
            // And public again.
            Program.Run("click " + League + "InTeam/teamChart/Privacy/Private");
            Confirm();
            Until(() => !(bool)ServerTeam(name)["IsPrivate"]);
            Program.Frames(12);
            Program.Run("click Boot/Menu/ModalWindow(Clone)/closeButton");

            Program.Run("click " + League + "InTeam/teamChart/Leave");
            Confirm();
            // Waits until both the team manager and the logged-in user record show no team. Team
            // id 0 means none, as the server's value below confirms.
            Until(() => !teams.UserInTeam && user.LoggedUser.TeamId == 0);
            Assert.Equal(0L, (long)ServerUser(user.Token)["TeamId"]);
            Assert.Same(GameMode<MainMenuMode>.Instance, GameModeManager.CurrentMode);
            Program.Frames(12);
            Assert.Contains("You left the team.", Program.Run("show Boot/Menu/ModalWindow(Clone)"));
            Program.Run("click Boot/Menu/ModalWindow(Clone)/buttonsParent/Ok");
            // Escape closes the league screen, and the main panel must be back two frames later.
            Program.Run("key escape");
            Program.Frames(2);
            Assert.NotNull(GameObject.Find("Boot/Menu/MainMenu/MainPanel"));
        }

        /// <summary>The player's new team, in a match with a rival's team.</summary>
        static TeamManager TeamInAMatch(string name)
        {
            var teams = Manager<TeamManager>.Instance;
            var matches = Manager<MatchManager>.Instance;
            teams.CreateTeam(name, null, false, () => { });
            // The refreshes that the creation starts are over before the rival's team comes.
            Until(() => teams.UserInTeam && teams.TeamInfoInitialized && matches.LastMatchResultsUpdate != null);
            // Thirty frames give those refreshes time to settle.
            Program.Frames(30);
            int status;
            // A second team, created straight on the server by another new player, gives the
            // player's team a rival.
            BootScene.Server.Call("/team", "{\"token\":\"" + OtherPlayer(Unique("riv")) + "\",\"teamName\":\"" + Unique("R") + "\",\"country\":\"Poland\",\"isPrivate\":false}", out status);
            teams.RefreshUserTeam();
            // The refresh pulls the new state, and the wait lasts until the player's team is in a
            // battle.
            Until(() => matches.LastMatchResultsUpdate != null && matches.LastMatchResultsUpdate.IsInBattle);
            return teams;
        }

        [Fact]
        public void ATeamsMatchShowsItsCountdownAndCountsTheScoreSent()
        {
            var user = LoggedIn();
            var teams = TeamInAMatch(Unique("T"));
            var matches = Manager<MatchManager>.Instance;
            // An hour left, with the 20 s safety margin the countdown adds.
            Assert.InRange(matches.LastMatchResultsUpdate.SecondsToMatchEnd, 3590, 3620);

            // The score goes through the score buffer, and the wait lasts until the buffer is no
            // longer busy sending it.
            Manager<ScoreBuffer>.Instance.Push(new SecureInt(150));
            Until(() => !Manager<ScoreBuffer>.Instance.IsBusy);
            // Finds the server match whose results include this team, then reads that team's
            // stored score.
            var match = BootScene.Server.Snapshot()["matches"].First(m => m["Results"] != null && m["Results"].Any(r => (long)r["TeamId"] == teams.CurrentTeamId));
            Assert.Equal(150, (int)match["Results"].First(r => (long)r["TeamId"] == teams.CurrentTeamId)["Score"]);

            // The console's match alert shows on the main panel (once the team's modal is closed): a
            // lost match pays nothing.
            Program.Run("click Boot/Menu/ModalWindow(Clone)/buttonsParent/Ok");
            int gems = CurrencyManager.Gems;
            // The console answers "ok\n" when the command is accepted.
            Assert.Equal("ok\n", Program.Run("console MatchAlert false 1 2 10 10"));
            Until(() => Program.Run("show matchAlertAnimation(Clone)").Contains("\"Match lost\""));
            Program.Run("click matchAlertAnimation(Clone)/clickable");
            Until(() => !Program.Run("show").Contains("matchAlertAnimation(Clone)"));
            // After the lost alert is dismissed, the gem count is still the one recorded before
            // it.
            Assert.Equal(gems, CurrencyManager.Gems);

            // The server ends the match: on the league screen its alert shows, and the win pays its awards.
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/LeagueButton");
            Until(() => Program.Run("show " + League + "InTeam/teamScoresPanel").Contains("\"150\""));
            // The label reads 1h0m or 59m depending on how much time has passed since the match
            // started.
            Assert.Matches("matchEndCounter \\[Counter\\]\\s+label \\[TextMeshProUGUI\\] \"(1h0m|59m)", Program.Run("show " + League + "InTeam"));
            BootScene.Server.EndMatches();
            // The refresh that the game runs when the match's time is over.
            teams.RefreshUserTeam();
            // Coins are recorded after the refresh but before the won alert is clicked, so the
            // check isolates the alert's award. Gems are compared with the count from before the
            // lost alert.
            int coins = CurrencyManager.Coins;
            Until(() => Program.Run("show matchAlertAnimation(Clone)").Contains("\"Match won!\""));
            Program.Run("click matchAlertAnimation(Clone)/clickable");
            Until(() => CurrencyManager.Gems == gems + 10 && CurrencyManager.Coins == coins + 100);
        }

        [Fact]
        public void FriendsHighScoresAndAvatarsShowOnceFacebookIsConnected()
        {
            LoggedIn();
            string name = Unique("pal");
            string pal = OtherPlayer(name);
            int status;
            // The other player gets a Facebook id straight on the server. It must not appear among
            // friends until this player connects.
            BootScene.Server.Call("/user/setFacebookId", "{\"fbId\":\"" + Unique("9") + "\",\"token\":\"" + pal + "\"}", out status);
            Assert.DoesNotContain(name, Play.FriendsHighscores());

            Program.Run("click Boot/Menu/Online/ConnectFacebook");
            Until(() => Play.FriendsHighscores().Contains(name));
            var row = BootScene.Gameplay.GetComponentsInChildren<FriendHighscoreElement>().First(e => e.DataCache.Name == name);
            // Avatars load after the rows appear, so the sprite is waited for separately.
            Until(() => row.transform.Find("avatar").GetComponent<Image>().sprite != null);
        }

        [Fact]
        public void TheLeaderPromotesDemotesAndKicksAMemberFromTheMembersCard()
        {
            var user = LoggedIn();
            var teams = Manager<TeamManager>.Instance;
            string name = Unique("T");
            teams.CreateTeam(name, null, false, () => { });
            Until(() => teams.UserInTeam && teams.TeamInfoInitialized);
            string bob = OtherPlayer(Unique("bob"));
            long bobId = (long)ServerUser(bob)["UserId"];
            int status;
            // The other player joins through the server, so the client learns of it only after
            // RefreshUserTeam.
            BootScene.Server.Call("/team/join", "{\"token\":\"" + bob + "\",\"teamId\":" + teams.CurrentTeamId + "}", out status);
            teams.RefreshUserTeam();
            Until(() => teams.TeamInfoInitialized && teams.GetTeamMember(bobId) != null);
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/LeagueButton");
            // Reads the member's current role from the server team's Scores list on every call.
            Func<string> bobsRole = () => (string)ServerTeam(name)["Scores"].First(m => (long)m["UserId"] == bobId)["Role"];

            // The actions and roles pair by index. The kick has no role to check, because the
            // member is then gone from the list.
            string[] actions = { "promoteButton", "demoteButton", "kickButton" }, roles = { "Elder", "Member", null };
            for (int i = 0; i < actions.Length; i++)
            {
                string action = actions[i];
                Program.Frames(12);
                // The rows are found again on each pass, so the index matches the list as it
                // stands after the previous change.
                var rows = GameObject.Find(League + "InTeam/teamChart/Members").GetComponentsInChildren<TeamMembersElement>();
                // The path suffix counts rows from 1, hence the index plus one. An empty answer
                // means the click found its target.
                Assert.Equal(string.Empty, Program.Run("click " + League + "InTeam/teamChart/Members/container/Row(Clone)#" + (Array.FindIndex(rows, r => r.DataCache.UserId == bobId) + 1) + "/info"));
                Until(() => GameObject.Find("Boot/Menu/Online/UserDetails/" + action) != null);
                Program.Frames(12);
                Program.Run("click Boot/Menu/Online/UserDetails/" + action);
                Until(() => GameObject.Find("Boot/Menu/ModalWindow(Clone)") != null);
                Program.Frames(12);
                Assert.Contains("Settings saved", Program.Run("show Boot/Menu/ModalWindow(Clone)"));
                Program.Run("click Boot/Menu/ModalWindow(Clone)/buttonsParent/Ok");
                if (roles[i] != null) Assert.Equal(roles[i], bobsRole());
            }
            // After the kick only the leader is left, and the kicked member has no team on the
            // server.
            Assert.Equal(1, (int)ServerTeam(name)["MemCount"]);
            Assert.Equal(0L, (long)ServerUser(bob)["TeamId"]);
        }

        [Fact]
        public void AMemberSeesTheMembersTheMatchAndTheTopContributorsAndLeaves()
        {
            var user = LoggedIn();
            string bob, name;
            long teamId = TeamWithWelcome(out bob, out name);
            int status;
            // A rival team is created so the joined team has a match to show.
            BootScene.Server.Call("/team", "{\"token\":\"" + OtherPlayer(Unique("riv")) + "\",\"teamName\":\"" + Unique("R") + "\",\"country\":\"Poland\",\"isPrivate\":false}", out status);
            // The other player's 40 points are added before the join, so they appear both as the
            // team score and as the top contributor.
            BootScene.Server.Call("/team/addScore", "{\"token\":\"" + bob + "\",\"score\":40}", out status);
            user.JoinTeam(teamId);
            Until(() => Manager<TeamManager>.Instance.UserInTeam && Manager<MatchManager>.Instance.LastMatchResultsUpdate != null);
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/LeagueButton");
            Until(() => Program.Run("show " + League + "InTeam/teamMatch").Contains("\"" + name + "\""));
            Program.Frames(12);
            string view = Program.Run("show " + League + "InTeam");
            Assert.Contains("score1 [Text] \"40\"", view);
            Assert.Matches("topContributors \\[TopContributorsList\\]\\s+container\\s+elementPrefab\\(Clone\\) \\[TopContributorsElement\\]\\s+avatar \\[Image\\][^\\n]*\\s+score \\[Text\\] \"40\"", view);
            Assert.Contains("teamStats [TeamStatsPanel]\n    teamName [Text] \"" + name + "\"", view);
            // No privacy toggle for a member, but the members and the way out.
            Assert.Null(GameObject.Find(League + "InTeam/teamChart/Privacy"));
            // Two members are shown: the team's creator and this player.
            Assert.Equal(2, GameObject.Find(League + "InTeam/teamChart/Members").GetComponentsInChildren<TeamMembersElement>().Length);
            Program.Run("click " + League + "InTeam/teamChart/Leave");
            Confirm();
            Until(() => !Manager<TeamManager>.Instance.UserInTeam && (long)ServerUser(user.Token)["TeamId"] == 0);
        }

        [Fact]
        public void OpeningTheLeagueSignsUpForPushNotifications()
        {
            var user = LoggedIn();
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/LeagueButton");
            // The wait needs a subscription for this user with a token set, not just an entry.
            Until(() => BootScene.Server.Snapshot()["subscriptions"].Any(s => (long)s["user"] == user.UserId && (string)s["token"] != null));
        }

        [Fact]
        public void TheChatPanelShowsTheTeamsMessagesAndItsFilterHidesThem()
        {
            var user = LoggedIn();
            long teamId = TeamWithWelcome(out _, out _);
            user.JoinTeam(teamId);
            // Waits until the older messages have downloaded and at least one, the welcome, is
            // held.
            Until(() => Manager<ChatManager>.Instance.OldMessagesDownloaded && Manager<ChatManager>.Instance.Messages.Count > 0);

            // The chat of the league's team view.
            const string Chat = League + "InTeam/Chat";
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/LeagueButton");
            Until(() => GameObject.Find(Chat) != null);
            Assert.Contains("\"welcome\"", Program.Run("show " + Chat));
            Program.Frames(12);
            // The toggle hides player messages and a second click shows them again, with no frames
            // needed in between.
            Program.Run("click " + Chat + "/messagesList/toggleUserMessages");
            Assert.DoesNotContain("\"welcome\"", Program.Run("show " + Chat));
            Program.Run("click " + Chat + "/messagesList/toggleUserMessages");
            Assert.Contains("\"welcome\"", Program.Run("show " + Chat));
        }

        [Fact]
        public void TheUsernamePanelOpenedSeveralTimesRunsItsCallbackOnceForAFacebookLogin()
        {
            var user = LoggedIn();
            var panel = BootScene.Online.transform.Find("SetUsername").GetComponent<SetUsernamePanel>();
            int joins = 0;
            // Opened as a team's join button opens it, and cancelled, then opened again.
            for (int i = 0; i < 3; i++)
            {
                // From the second pass on, the panel is cancelled before it is reopened.
                if (i > 0) Program.Run("click Boot/Menu/Online/SetUsername/cancelButton");
                Program.Frames(12);
                panel.Open();
                // A callback is registered on every pass, three in all, yet exactly one run is
                // expected after the Facebook login.
                panel.LoadView(() => joins++);
            }
            Program.Frames(12);
            Program.Run("click Boot/Menu/Online/SetUsername/fbButton");
            Until(() => user.IsLoggedInToFb);
            Program.Frames(12);
            Assert.Equal(1, joins);
        }

        [Fact]
        public void ATeamIsCreatedInTheCountryGivenAndAKickThatFailsKeepsTheTeam()
        {
            LoggedIn();
            var teams = Manager<TeamManager>.Instance;
            string name = Unique("T");
            // The country argument must reach the server as the team's Country.
            teams.CreateTeam(name, "Germany", false, () => { });
            Until(() => teams.UserInTeam && teams.TeamInfoInitialized);
            Assert.Equal("Germany", (string)ServerTeam(name)["Country"]);

            // A member who has left by the time the leader's kick arrives.
            string bob = OtherPlayer(Unique("bob"));
            int status;
            BootScene.Server.Call("/team/join", "{\"token\":\"" + bob + "\",\"teamId\":" + teams.CurrentTeamId + "}", out status);
            teams.RefreshUserTeam();
            long bobId = (long)ServerUser(bob)["UserId"];
            Until(() => teams.TeamInfoInitialized && teams.GetTeamMember(bobId) != null);
            // The other player leaves on the server after the client has seen them as a member, so
            // the kick targets someone already gone.
            BootScene.Server.Call("/team/leave", "{\"token\":\"" + bob + "\",\"teamId\":" + teams.CurrentTeamId + "}", out status);
            string error = null;
            teams.KickPlayer(bobId, (e, t) => error = e);
            // Waits for the callback's error, since the kick is expected to fail.
            Until(() => error != null);
            Assert.True(teams.UserInTeam);
            // The failed kick must leave the client in the same team, under the same name.
            Assert.Equal(name, teams.UserTeam.Name);
        }

        [Fact]
        public void AMatchAtNilAllShowsItsBarInTheMiddle()
        {
            LoggedIn();
            string name = Unique("T");
            TeamInAMatch(name);
            Program.Run("click Boot/Menu/ModalWindow(Clone)/buttonsParent/Ok");
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/LeagueButton");
            Until(() => Program.Run("show " + League + "InTeam/teamMatch").Contains("\"" + name + "\""));
            // With no score sent by either team, the match bar's value must sit at exactly 50.
            Assert.Equal(50f, GameObject.Find(League + "InTeam/teamMatch/slider").GetComponent<Slider>().value);
        }

        [Fact]
        public void TheEventButtonIsHiddenUntilThePlayerIsSignedInAndInATeam()
        {
            Play.StartChangelogSeen();
            var button = BootScene.Root.transform.Find("Menu/MainMenu/MainPanel/Tabs/HomeTab/OpenEvent").gameObject;
            // The event button is hidden right after start and stays hidden after login while the
            // player has no team.
            Assert.False(button.activeSelf);
            var teams = Manager<TeamManager>.Instance;
            Until(() => Manager<UserManager>.Instance.IsLoggedIn && teams.TeamInfoInitialized);
            Assert.False(button.activeSelf);
            teams.CreateTeam(Unique("T"), null, false, () => { });
            // Creating a team must show the button, and it must be clickable.
            Until(() => button.activeSelf);
            Assert.True(button.GetComponent<Button>().interactable);
        }

        [Fact]
        public void TheLeagueAndTheEventButtonDestroyedAreNoLongerCalledByTheEventsTheyListenedTo()
        {
            Play.StartInTheMainMenu();
            var teams = Manager<TeamManager>.Instance;
            Until(() => Manager<UserManager>.Instance.IsLoggedIn && teams.TeamInfoInitialized);
            var exceptions = new System.Collections.Generic.List<string>();
            // Collects exceptions logged from now on. Calls into destroyed objects would show up
            // here.
            Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) exceptions.Add(text); };
            // As a scene change destroys them while the managers live on.
            UnityEngine.Object.Destroy(BootScene.Online.transform.Find("League").gameObject);
            UnityEngine.Object.Destroy(BootScene.Root.transform.Find("Menu/MainMenu/MainPanel/Tabs/HomeTab/OpenEvent").gameObject);
            Program.Frames(2);

            // The connection goes and comes back, and a team is created.
            Program.Run("network off");
            Until(() => !Manager<NetworkManager>.Instance.HasNetworkConnection);
            Program.Run("network on");
            Until(() => Manager<NetworkManager>.Instance.HasNetworkConnection);
            bool created = false;
            teams.CreateTeam(Unique("T"), null, false, () => created = true);
            Until(() => created);
            // No exceptions means the destroyed objects were no longer called.
            Assert.Empty(exceptions);
        }
    }
}
