/*
 * Drives the menu screens end to end through the Play and Program helpers. Each test starts the
 * program, sends clicks, key presses and taps by scene path, advances frames and checks the scene
 * tree, the shown texts and the saved settings. The path constants build the paths of the main
 * panel's tabs, the settings tab and the cloned modal window. StartAtMainMenu clears the changelog
 * first so that later clicks reach the panel. Persistence is checked by passing the value returned
 * from the start to Play.Restart. Waits are frame counts, so each frame advance matters: windows
 * ignore taps until they have faded in.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zalvevex;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.GUI;

namespace Game.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// Base path of the main panel's tab area. GameObject.Find only returns active objects, so
        /// a tab or window that is closed or hidden is checked with Assert.Null on its path.
        /// </summary>
        const string Tabs = "Boot/Menu/MainMenu/MainPanel/Tabs/";
        const string Settings = Tabs + "SettingsTab/";
        /// <summary>
        /// The modal window is instantiated as a clone under Menu, so the path only resolves while
        /// a window is open.
        /// </summary>
        const string Window = "Boot/Menu/ModalWindow(Clone)/";

        /// <summary>
        /// Starts the program and closes the changelog that the main panel shows a second after
        /// opening (a window takes taps once it has faded in).
        /// </summary>
        static string StartAtMainMenu(string data = null)
        {
            // The value returned by Play.Start, not the argument, is what the caller must keep for
            // a later Play.Restart.
            data = Play.Start(data);
            // 45 frames covers the changelog's one-second delay plus its fade-in, counting 30
            // frames to a second as the waits in this file do.
            Program.Frames(45);
            // The window is absent when the changelog for this version was already seen, so the
            // click is only sent when it is found.
            if (GameObject.Find(Window + "buttonsParent/OK") != null)
            {
                Program.Run("click " + Window + "buttonsParent/OK");
                // Twelve frames is the wait these tests use for a window to close before they
                // check it is gone.
                Program.Frames(12);
            }
            return data;
        }

        static string Text(string path)
        {
            // A missing object throws from GetComponent, so a wrong path fails the test with an
            // exception rather than a failed assertion.
            return GameObject.Find(path).GetComponent<TextMeshProUGUI>().text;
        }

        static string CurrentPanel()
        {
            return PanelManager.Current.CurrentPanel.name;
        }

        [Fact]
        public void MainPanelOpensAtStartWithTheChangelogOncePerVersion()
        {
            // This uses Play.Start directly so that the changelog is still on screen to be
            // checked.
            var data = Play.Start();
            Assert.Equal("MainPanel", CurrentPanel());
            Assert.True(GameObject.Find(Tabs + "HomeTab").activeInHierarchy);
            // At 35 frames the window has appeared; the test reads its texts without clicking.
            Program.Frames(35);
            Assert.Equal("What's new", Text(Window + "header"));
            Assert.Equal("OK", Text(Window + "buttonsParent/OK/Label"));

            // A restart with the same data is the second opening in the same version, so no window
            // may appear this time.
            Play.Restart(data);
            Program.Frames(35);
            Assert.Null(GameObject.Find("Boot/Menu/ModalWindow(Clone)"));
        }

        [Fact]
        public void TabButtonsSwitchTabsAndPanelButtonsOpenTheirPanels()
        {
            StartAtMainMenu();
            Program.Run("click " + Tabs + "SettingsTabButton");
            Assert.NotNull(GameObject.Find(Settings + "MusicToggle"));
            // Switching tabs deactivates the home tab, which makes Find return null for it.
            Assert.Null(GameObject.Find(Tabs + "HomeTab"));

            Program.Run("click " + Tabs + "HomeTabButton");
            Program.Run("click " + Tabs + "HomeTab/HelpButton");
            Assert.Equal("HelpPanel", CurrentPanel());
            // Opening a panel deactivates the main panel as a whole, not just its tab.
            Assert.Null(GameObject.Find("Boot/Menu/MainMenu/MainPanel"));
        }

        [Fact]
        public void EscapeGoesBackAndOnTheMainPanelAsksToQuit()
        {
            StartAtMainMenu();
            Program.Run("click " + Tabs + "HomeTab/HelpButton");
            // Ten frames let the help panel settle before Escape is sent.
            Program.Frames(10);
            Program.Run("key escape");
            Program.Frames(1);
            Assert.Equal("MainPanel", CurrentPanel());

            // Escape is ignored for 0.3 s after the back button shows.
            Program.Run("key escape");
            Program.Frames(1);
            // The Escape sent during the ignore interval must not open the quit window.
            Assert.Null(GameObject.Find("Boot/Menu/ModalWindow(Clone)"));
            Program.Frames(10);
            Program.Run("key escape");
            Program.Frames(1);
            Assert.Equal("Do you want to quit the game?", Text(Window + "content"));
            // The quit question gives no close button, so NO and YES are the only ways out.
            Assert.Null(GameObject.Find(Window + "closeButton"));
            // The window is left to fade in, because a tap sent sooner would be ignored.
            Program.Frames(10);

            // NO closes the window; YES saves and quits.
            Program.Run("click " + Window + "buttonsParent/NO");
            Program.Frames(12);
            Assert.Equal("MainPanel", CurrentPanel());
            Program.Frames(10);
            Program.Run("key escape");
            // Eleven frames cover the fade-in of the reopened quit window before YES is clicked.
            Program.Frames(11);
            Program.Run("click " + Window + "buttonsParent/YES");
            Assert.True(Application.hasQuit);
        }

        [Fact]
        public void ModalAlertShowsItsTextAndItsButtonClosesTheWindowAndCompletes()
        {
            StartAtMainMenu();
            bool completed = false;
            // The callback only sets the flag, so the flag shows whether and when the alert
            // reports completion.
            new ModalAlert("Gift", "You got 10 coins").Show(() => completed = true);
            Assert.Equal("Gift", Text(Window + "header"));
            Assert.Equal("You got 10 coins", Text(Window + "content"));
            // Taps are ignored until the window has faded in.
            Program.Run("click " + Window + "buttonsParent/OK");
            Assert.False(completed);
            Program.Frames(10);

            Program.Run("click " + Window + "buttonsParent/OK");
            // The completion runs on the click itself, before the 12 frames in which the window
            // closes.
            Assert.True(completed);
            Program.Frames(12);
            Assert.Null(GameObject.Find("Boot/Menu/ModalWindow(Clone)"));
            Assert.Equal("MainPanel", CurrentPanel());
        }

        [Fact]
        public void ClosedWindowIsReusedWithOnlyTheNewButtons()
        {
            StartAtMainMenu();
            var first = ModalManager.PushWindow();
            first.ShowInfo("one", null);
            // After closing, the window needs the usual 12 frames before PushWindow can hand the
            // same instance out again.
            ModalManager.CloseCurrentModal();
            Program.Frames(12);

            var second = ModalManager.PushWindow();
            // Assert.Same proves the closed window object is reused, not a new clone.
            Assert.Same(first, second);
            int clicked = 0;
            // Button B has no action, and A increments a counter, so one click must leave clicked
            // at exactly 1.
            second.Show(ModalWindowParams.Default.SetContent("two"), new ButtonSetUp("A", () => clicked++), new ButtonSetUp("B"));
            Program.Frames(10);
            // The OK button left by the earlier ShowInfo must be gone from the reused window.
            Assert.Null(GameObject.Find(Window + "buttonsParent/OK"));
            Program.Run("click " + Window + "buttonsParent/A");
            Assert.Equal(1, clicked);
        }

        [Fact]
        public void MusicAndSoundTogglesSwitchOffAndStayOffAfterARestart()
        {
            var data = StartAtMainMenu();
            Program.Run("click " + Tabs + "SettingsTabButton");
            // A frame passes after the tab switch before its toggles are clicked.
            Program.Frames(1);
            Program.Run("click " + Settings + "MusicToggle");
            Program.Run("click " + Settings + "SFXToggle");
            Assert.False(Music.IsEnabled);
            Assert.False(SFX.IsEnabled);
            // Switching music off disables the AudioSource itself as well as clearing
            // Music.IsEnabled.
            Assert.False(Object.FindObjectOfType<Music>().GetComponent<AudioSource>().enabled);

            Play.Restart(data);
            // The music source is already off straight after the restart, before any frame of the
            // new session has run.
            Assert.False(Object.FindObjectOfType<Music>().GetComponent<AudioSource>().enabled);
            Program.Frames(35);
            Program.Run("click " + Tabs + "SettingsTabButton");
            Program.Frames(1);
            // The toggles are restored from the saved settings as the tab opens after the restart.
            Assert.False(GameObject.Find(Settings + "MusicToggle").GetComponent<Toggle>().isOn);
            Assert.False(GameObject.Find(Settings + "SFXToggle").GetComponent<Toggle>().isOn);

            Program.Run("click " + Settings + "MusicToggle");
            // Switching music back on must start playback at once, not only enable the source.
            Assert.True(Object.FindObjectOfType<Music>().GetComponent<AudioSource>().isPlaying);
        }

        [Fact]
        public void LanguageListCyclesTheLanguagesWrappingAndTheLabelsFollow()
        {
            var data = StartAtMainMenu();
            Program.Run("click " + Tabs + "SettingsTabButton");
            Assert.Equal("ENGLISH", Text(Settings + "Languages/elementLabel"));
            Program.Run("click " + Settings + "Languages/nextButton");
            Assert.Equal("POLSKI", Text(Settings + "Languages/elementLabel"));
            // The tab button's label is relocalized as soon as the language changes.
            Assert.Equal("USTAWIENIA", Text(Tabs + "SettingsTabButton/Label"));

            // Past the last one (by name: DE, en_US, PL) the list starts again.
            Program.Run("click " + Settings + "Languages/nextButton");
            Assert.Equal("DEUTSCH", Text(Settings + "Languages/elementLabel"));
            Assert.Equal("EINSTELLUNGEN", Text(Tabs + "SettingsTabButton/Label"));

            // The chosen language must survive the restart, and the home tab's label must already
            // be in that language.
            Play.Restart(data);
            Assert.Equal(LocalizationManager.Language.DE, LocalizationManager.CurrentLanguage);
            Assert.Equal("HILFE", Text(Tabs + "HomeTab/HelpButton/Label"));
        }

        [Fact]
        public void ResetButtonClearsTheSave()
        {
            StartAtMainMenu();
            // A value saved here lets the test see that the reset clears keys it did not write
            // itself.
            PersistentStorage.SetInt("test.coins", 500);
            Program.Run("click " + Tabs + "SettingsTabButton");
            Program.Run("click " + Settings + "ResetGameButton");
            Assert.False(PersistentStorage.HasKey("test.coins"));
            // The stored version key goes too, along with the game's own data.
            Assert.False(PersistentStorage.HasKey("elmevex.version_code"));
        }

        [Fact]
        public void TalkingHeadShowsChainedMessagesAndHideClosesIt()
        {
            StartAtMainMenu();
            bool closed = false;
            // The keys are localization keys shown one after another; the callback is the one Hide
            // later runs.
            TalkingHeadManager.Show(new List<string> { "talking_head.endless_tip_1", "talking_head.endless_tip_2" }, () => closed = true);
            Program.Frames(1);
            const string display = "Boot/Menu/TalkingHeadDisplay(Clone)";
            Assert.Equal("In the endless mode the ball never stops.", Text(display + "/message"));

            // A click on the display advances to the next message without closing it.
            Program.Run("click " + display);
            Program.Frames(1);
            Assert.Equal("Keep it up as long as you can!", Text(display + "/message"));
            Assert.False(closed);

            // Hide runs the callback synchronously and removes the display from both the Menu and
            // the Managers parents.
            TalkingHeadManager.Hide();
            Assert.True(closed);
            Assert.Null(GameObject.Find(display));
            Assert.Null(GameObject.Find("Boot/Managers/TalkingHeadDisplay(Clone)"));
        }

        [Fact]
        public void TalkingHeadWaitsForItsDelayAndAShowReplacesTheCallback()
        {
            StartAtMainMenu();
            var calls = new List<string>();
            // The third argument delays the first message by one second; 15 frames is half of
            // that, so nothing may be shown yet.
            TalkingHeadManager.Show("talking_head.endless_tip_1", () => calls.Add("first"), 1f);
            Program.Frames(15);
            Assert.Null(GameObject.Find("Boot/Menu/TalkingHeadDisplay(Clone)"));
            // This Show comes during the delay and replaces the pending callback, so on Hide only
            // "second" is recorded and "first" never runs.
            TalkingHeadManager.Show("talking_head.endless_tip_2", () => calls.Add("second"));
            Program.Frames(40);
            Assert.Equal("Keep it up as long as you can!", Text("Boot/Menu/TalkingHeadDisplay(Clone)/message"));
            TalkingHeadManager.Hide();
            Assert.Equal(new[] { "second" }, calls);
        }

        [Fact]
        public void WaitPanelShowsItsIndicatorAndChangingTips()
        {
            StartAtMainMenu();
            var wait = BootScene.Root.GetComponentInChildren<WaitPanel>(true);
            // Show(true) asks for the tip; the shown tip must be the localized text of one of the
            // keys loading_tip0 to loading_tip25.
            wait.Show(true);
            Program.Frames(1);
            Assert.NotNull(GameObject.Find("Boot/Menu/WaitPanel/LoadingIndicator"));
            string tip = Text("Boot/Menu/WaitPanel/TipButton");
            Assert.Contains(tip, Enumerable.Range(0, 26).Select(i => LocalizationManager.GetLocalizedText("loading_tip" + i)));

            // 165 frames is five and a half seconds at 30 frames a second; the tip must have
            // changed to a different text by then.
            Program.Frames(5 * 30 + 15);
            Assert.NotEqual(tip, Text("Boot/Menu/WaitPanel/TipButton"));

            wait.Hide();
            Program.Frames(12);
            Assert.Null(GameObject.Find("Boot/Menu/WaitPanel"));
            // Show without the argument shows the panel with no tip button at all.
            wait.Show();
            Program.Frames(1);
            Assert.Null(GameObject.Find("Boot/Menu/WaitPanel/TipButton"));
        }

        [Fact]
        public void TheStoreOpenedAgainWhileItFadesOutStaysOpen()
        {
            StartAtMainMenu();
            Program.Run("click Boot/Economy/OpenStore");
            Program.Frames(12);
            Program.Run("click Boot/Menu/Store/Close");
            // After 3 frames the store is still fading out when it is opened again.
            Program.Frames(3);
            Program.Run("click Boot/Economy/OpenStore");
            Program.Frames(20);
            Assert.NotNull(GameObject.Find("Boot/Menu/Store/Close"));
            // A full alpha after 20 frames shows the reopening cancelled the fade-out rather than
            // leaving the store half faded or hidden.
            Assert.Equal(1f, GameObject.Find("Boot/Menu/Store").GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void TheStageSummarysContinueIsSeenAgainWhenALaterStageEndsWithAlerts()
        {
            const string summary = "Boot/Gameplay/Canvas/StageSummaryScreen/";
            // This start skips the changelog, so the gameplay buttons can be clicked at once.
            Play.StartChangelogSeen();
            Program.Frames(5);
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/Campaign");
            Program.Frames(2);
            // The first stage played is the highest unlocked one; the loop then plays the stage
            // after it.
            CampaignMode.StartStage(CampaignMode.GetScript(CampaignMode.Stages.MaxUnlocked));
            Play.PastTalkingHead();
            Program.Run("tap left");
            // Stage 1 ends with the new-trick alert of its own; stage 2 has an awards pack queued
            // so that it too ends with an alert.
            for (int stage = 1; stage <= 2; stage++)
            {
                if (stage > 1)
                {
                    Program.Run("click " + summary + "nextStageButton");
                    Play.PastTalkingHead();
                    Program.Run("tap left");
                    // An alert is pending as the second stage ends, as the first one's new trick was.
                    Program.Run("console AddAwardsPack");
                }
                while (RoundManager.IsRunning) Play.TapOnTime();
                // Each polling loop stops on the first frame its object is found; the cap keeps a
                // missing object from hanging the test and makes it fail on the next Find instead.
                for (int i = 0; i < 150 && GameObject.Find(summary + "continue") == null; i++) Program.Frames(1);
                // The Continue button must be fully faded in on every stage, including the second
                // one, which also ends with an alert.
                Assert.Equal(1f, GameObject.Find(summary + "continue").GetComponent<CanvasGroup>().alpha);
                Program.Run("click " + summary + "continue");
                // The footer only appears after Continue is clicked, and the next pass clicks
                // nextStageButton from there.
                for (int i = 0; i < 600 && GameObject.Find(summary + "footer") == null; i++) Program.Frames(1);
            }
        }
    }
}
