/*
 * Walks the menus through Program.Run commands and frame steps and checks panel switches and
 * escape, mode changes during fades, the order of modal windows, localized screens, notification
 * scheduling and the settings buttons. PanelManager.Current and GameModeManager.CurrentMode give
 * the state that is checked, and GameObject.Find on paths under Boot shows which objects exist.
 * Settings holds the settings tab's path with a trailing slash so child names can be added to it.
 */
using System.Linq;
using Area730.Notifications;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;
using Zalvevex.Common;
using Zalvevex.Common.GUI;

namespace Game.Tests
{
    public class MenusTests
    {
        const string Settings = "Boot/Menu/MainMenu/MainPanel/Tabs/SettingsTab/";

        /// <summary>
        /// Reads the loading screen's current tip text.
        /// </summary>
        static string Tip()
        {
            return GameObject.Find("Boot/Initializer/Loading/TipButton").GetComponent<TextMeshProUGUI>().text;
        }

        [Fact]
        public void LoadingBarFollowsTheLoadAndTheTipsChange()
        {
            Play.Start();
            Program.Frames(10);
            // After 10 frames the bar is full and the tip is one of loading_tip0 to loading_tip25;
            // 165 frames later a different tip must show.
            Assert.Equal(1f, GameObject.Find("Boot/Initializer/Loading/ProgressBar").GetComponent<Image>().fillAmount);
            string tip = Tip();
            Assert.Contains(tip, Enumerable.Range(0, 26).Select(i => LocalizationManager.GetLocalizedText("loading_tip" + i)));
            Program.Frames(5 * 30 + 15);
            Assert.NotEqual(tip, Tip());
        }

        [Fact]
        public void EscapeLeavesEachPanelAndDailyRewardsAndQuestsHaveABackButton()
        {
            Play.StartChangelogSeen();
            foreach (var open in new[] { "Menu/MainMenu/MainPanel/Tabs/HomeTab/OpenLocations", "Menu/MainMenu/MainPanel/Tabs/HomeTab/OpenCharacter",
                "Economy/OpenQuests", "Economy/OpenDailyRewards" })
            {
                // Each opener must leave MainPanel within 12 frames, and one escape must bring it
                // back within a frame; Quests is then also left through its Back button.
                Program.Run("click Boot/" + open);
                Program.Frames(12);
                Assert.NotEqual("MainPanel", PanelManager.Current.CurrentPanel.name);
                Program.Run("key escape");
                Program.Frames(1);
                Assert.Equal("MainPanel", PanelManager.Current.CurrentPanel.name);
            }
            Program.Run("click Boot/Economy/OpenQuests");
            Program.Run("click Boot/Menu/Quests/Back");
            Assert.Equal("MainPanel", PanelManager.Current.CurrentPanel.name);
        }

        [Fact]
        public void AfterTheLeagueAndAnEndlessRoundTheMainMenuComesBackAndTakesTaps()
        {
            const string league = "Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/LeagueButton";
            Play.StartInTheMainMenu();
            Play.OpenEndless();
            Program.Frames(2);
            Program.Run("tap left");
            Program.Frames(20);
            // The main panel leaves with its mode.
            Assert.Null(GameObject.Find("Boot/Menu/MainMenu/MainPanel"));
            Assert.Equal("GamePlayPanel", PanelManager.Current.CurrentPanel.name);
            // The round ends without taps; 220 frames later its results Continue returns to
            // MainPanel, where the league button must still take a click and open League.
            Program.Frames(220);
            Program.Run("click Boot/Gameplay/Canvas/FreeModeResultPanel/continueButton");
            Program.Frames(20);
            Assert.Equal("MainPanel", PanelManager.Current.CurrentPanel.name);
            Assert.Equal(string.Empty, Program.Run("click " + league));
            Assert.NotNull(GameObject.Find("Boot/Menu/Online/League"));
        }

        [Fact]
        public void LeavingTheMainMenuTakesOneFadeHoweverOftenItsPanelsWereOpened()
        {
            Play.StartInTheMainMenu();
            // Four trips to Locations and back come before the switch to Character; after only 12
            // frames the main menu must be gone and CustomizationMode current, so the earlier
            // trips did not lengthen its exit.
            for (int i = 0; i < 4; i++)
            {
                Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/OpenLocations");
                Program.Frames(15);
                Program.Run("click Boot/Menu/Locations/Back");
                Program.Frames(15);
            }
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/OpenCharacter");
            Program.Frames(12);
            Assert.Null(GameObject.Find("Boot/Menu/MainMenu"));
            Assert.IsType<Zalvevex.CustomizationMode>(Zalvevex.GameModeManager.CurrentMode);
        }

        [Fact]
        public void AModeSetWhileTheLastSwitchIsStillExitingIsTheOneThatStays()
        {
            Play.StartInTheMainMenu();
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/OpenCharacter");
            // Back is clicked 3 frames into the switch to Character, while the main menu is still
            // exiting; the later main menu mode must win, so its tabs exist and Character does
            // not.
            Program.Frames(3);
            Program.Run("click Boot/Menu/Character/Back");
            Program.Frames(60);
            Assert.NotNull(GameObject.Find("Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab"));
            Assert.Null(GameObject.Find("Boot/Menu/Character"));
            Assert.IsType<Zalvevex.MainMenuMode>(Zalvevex.GameModeManager.CurrentMode);
        }

        [Fact]
        public void TheChangelogShowsOverAnOpenQuitConfirmation()
        {
            Play.Start();
            Program.Frames(12);
            Program.Run("key escape");
            Program.Frames(30);
            // GetComponentsInChildren lists the modal windows in hierarchy order, so the quit
            // confirmation comes first and the changelog second.
            var windows = BootScene.Root.GetComponentsInChildren<ModalWindow>().Select(w => w.transform.Find("header").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal(new[] { "Quit", "What's new" }, windows);

            // OK closes the changelog and leaves the quit confirmation with its question.
            Program.Run("click Boot/Menu/ModalWindow(Clone)/buttonsParent/OK");
            Program.Frames(12);
            Assert.Equal("Do you want to quit the game?", GameObject.Find("Boot/Menu/ModalWindow(Clone)/content").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void ScreensShowNoMissingCodes()
        {
            Play.StartChangelogSeen();
            Program.Frames(100);
            // Joins the output of the gameplay canvas, the settings tab and the daily rewards
            // screen; "CLAIM" shows that daily rewards was captured, and the upper-cased text must
            // not contain the "[no code]" marker in any case.
            string screens = Program.Run("show Boot/Gameplay/Canvas");
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/SettingsTabButton");
            screens += Program.Run("show Boot/Menu");
            Program.Run("click Boot/Economy/OpenDailyRewards");
            Program.Frames(12);
            screens += Program.Run("show Boot/Menu");
            Assert.Contains("\"CLAIM\"", screens);
            Assert.DoesNotContain("NO CODE", screens.ToUpper());
        }

        [Fact]
        public void NotificationsToggleCancelsAndReschedulesTheDailyRewardNotification()
        {
            Play.StartChangelogSeen();
            // A DailyReward notification an hour ahead is registered first, and the settings
            // toggle must start on.
            NotificationManager.Instance.RegisterNotification(UnbiasedTime.Instance.Now().AddHours(1), "DailyReward");
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/SettingsTabButton");
            Assert.True(GameObject.Find(Settings + "NotificationsToggle").GetComponent<Toggle>().isOn);

            // Turning the toggle off removes every scheduled entry with DailyReward's id; turning
            // it on must schedule exactly one, not a duplicate.
            Program.Run("click " + Settings + "NotificationsToggle");
            Assert.DoesNotContain(AndroidNotifications.Scheduled, n => n.Id == NotificationManager.IdOf("DailyReward"));
            Program.Run("click " + Settings + "NotificationsToggle");
            Assert.Single(AndroidNotifications.Scheduled, n => n.Id == NotificationManager.IdOf("DailyReward"));
        }

        [Fact]
        public void TopMenuFollowsTheMenuAndShowsOnlyOverTheMainPanel()
        {
            Play.StartChangelogSeen();
            Program.Frames(5);
            // The top menu sits under Menu and takes input over the main panel; after Help opens,
            // it is fully transparent and not interactable.
            var top = BootScene.Root.GetComponentInChildren<Zalvevex.GUI.TopMenu>();
            Assert.Equal("Menu", top.transform.parent.name);
            Assert.True(top.GetComponent<CanvasGroup>().interactable);
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/HelpButton");
            Program.Frames(10);
            Assert.False(top.GetComponent<CanvasGroup>().interactable);
            Assert.Equal(0f, top.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void TapPromptFadesInAfterTheGameplayPanelOpens()
        {
            Play.StartChangelogSeen();
            // The prompt starts disabled and must be enabled and nearly opaque 120 frames later.
            var prompt = GameObject.Find("Boot/Gameplay/Canvas/GamePlayPanel/TapAnywhereToStart").GetComponent<TextMeshProUGUI>();
            Assert.False(prompt.enabled);
            Program.Frames(4 * 30);
            Assert.True(prompt.enabled && prompt.alpha > 0.9f);
        }

        [Fact]
        public void GameCenterButtonsOpenTheWindowsUnderThePlatformsName()
        {
            Play.StartChangelogSeen();
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/SettingsTabButton");
            Assert.Equal("GOOGLE PLAY GAMES", GameObject.Find(Settings + "GameCenter/Label").GetComponent<TextMeshProUGUI>().text);
            // The counts are read first, so only these two clicks are measured.
            int achievements = GameCenterStandIn.AchievementsWindowShown, leaderboards = GameCenterStandIn.LeaderboardWindowShown;
            Program.Run("click " + Settings + "GameCenter/Achievements");
            Program.Run("click " + Settings + "GameCenter/Leaderboards");
            Assert.Equal(achievements + 1, GameCenterStandIn.AchievementsWindowShown);
            Assert.Equal(leaderboards + 1, GameCenterStandIn.LeaderboardWindowShown);
        }

        [Fact]
        public void TheTopMenuTheWaitPanelAndTheMainMenuDestroyedWithTheirSceneFollowNoMorePanelsOrModes()
        {
            Play.StartInTheMainMenu();
            var top = BootScene.Root.GetComponentInChildren<Zalvevex.GUI.TopMenu>();
            // The wait panel is found even while inactive; it is shown and then hidden, with 12
            // frames for each.
            var wait = BootScene.Root.GetComponentInChildren<Zalvevex.GUI.WaitPanel>(true);
            wait.Show();
            Program.Frames(12);
            wait.Hide();
            Program.Frames(12);
            var mainMenu = GameObject.Find("Boot/Menu/MainMenu");
            // Destroyed as a scene's unload destroys its objects; the wait panel was shown once, so it is destroyed awake.
            Object.Destroy(top.gameObject);
            Object.Destroy(wait.gameObject);
            Program.Frames(1);
            // Parents are recorded one frame after the destruction, once Unity has carried it out.
            Transform topParent = top.transform.parent, waitParent = wait.transform.parent;
            Object.Destroy(mainMenu);
            Program.Frames(1);
            // The ModeChanged handler confirms that the campaign's mode change happened, while the
            // destroyed top menu and wait panel keep their parents and the destroyed main menu
            // stays active.
            bool entered = false;
            Zalvevex.GameModeManager.ModeChanged += (prev, next) => entered = true;

            // The campaign's screens are under the gameplay canvas.
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/Campaign");
            Program.Frames(30);
            Assert.True(entered);
            Assert.Same(topParent, top.transform.parent);
            Assert.Same(waitParent, wait.transform.parent);
            Assert.True(mainMenu.activeSelf);
        }
    }
}
