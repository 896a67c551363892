/*
 * Drives whole rounds of the game through the Play helpers and Program.Run text commands (click,
 * tap, hold, release, key, show, console), steps time with Program.Frames, and checks the results
 * in RoundManager, TrickManager, FocusManager, CampaignMode and the scene's objects. Most tests
 * start through StartRound, which opens Endless or Campaign, uses the requested power-ups and
 * subscribes a list to RoundManager.TrickMade before the first tap, so every judged trick lands in
 * that list. Waits are loops with a frame cap, so a state that never arrives ends in a failed
 * assertion rather than a hang. Several tests change live trick definitions or destroy scene
 * objects to reach cases the normal game flow does not produce.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;
using Zalvevex;
using Zalvevex.Common;
using Zalvevex.Common.GUI;

namespace Game.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// Takes the game from a fresh start to a running round in the given mode and returns the
        /// list that collects each trick made from then on. Mode is either "Endless", opened
        /// through Play.OpenEndless, or the name of a button under GamePlayPanel. "Campaign" also
        /// starts the highest unlocked stage and skips its talking head. Each power-up id is added
        /// and then used through its Use button, whose name capitalizes the id's first letter, so
        /// "focus" becomes UseFocus.
        /// </summary>
        static List<RoundManager.TrickMadeData> StartRound(string mode, params string[] powerUpsTaken)
        {
            Play.StartChangelogSeen();
            Program.Frames(5);
            if (mode == "Endless") Play.OpenEndless();
            else Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/" + mode);
            Program.Frames(2);
            if (mode == "Campaign") { CampaignMode.StartStage(CampaignMode.GetScript(CampaignMode.Stages.MaxUnlocked)); Play.PastTalkingHead(); }
            foreach (var id in powerUpsTaken)
            {
                ConsumableManager.AddItem(id);
                Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/PowerUps/Use" + char.ToUpper(id[0]) + id.Substring(1));
            }
            var made = new List<RoundManager.TrickMadeData>();
            RoundManager.TrickMade.Add(d => made.Add(d));
            // The kick-off tap is not itself a made trick: with no further tap the list stays
            // empty, as the failing rows of ATapIsJudgedByItsTimeAndSide show.
            Program.Run("tap left");
            return made;
        }

        [Fact]
        public void AKickOffRightAfterTheEndlessButtonPlaysTheRoundAndAKickInTheMainMenuIsNoEndlessRound()
        {
            const string results = "Boot/Gameplay/Canvas/FreeModeResultPanel";
            Play.StartInTheMainMenu();
            // Kicked off while the main menu fades out.
            Play.OpenEndless();
            Program.Frames(2);
            Program.Run("tap left");
            Play.TapOnTime();
            Play.TapOnTime();
            // Two on-time taps must already have scored, which shows that the tap given during the
            // fade started the round.
            Assert.True(RoundManager.IsRunning);
            Assert.True(RoundManager.Score.Value > 0);
            // Waits up to 400 frames for the results panel after the taps stop, then 60 more so
            // the panel is fully up before its Continue is clicked.
            for (int i = 0; i < 400 && GameObject.Find(results) == null; i++) Program.Frames(1);
            Program.Frames(60);
            // The click must answer with an empty string, as every click in these tests that has
            // to land.
            Assert.Equal(string.Empty, Program.Run("click " + results + "/continueButton"));
            Program.Frames(30);

            // Back in the main menu, a tap alone must not start Endless; the Endless button
            // clicked next opens the mode, and 150 frames later there is no results panel and the
            // trick state is idle, so no round was played.
            Program.Run("tap left");
            Program.Frames(10);
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/Endless");
            Program.Frames(150);
            Assert.Null(GameObject.Find(results));
            Assert.IsType<IdleTrickState>(TrickManager.CurrentState);
        }

        [Fact]
        public void EndlessTapsOnTimeBuildFrenzyAndAWrongTapEndsTheRoundWithANewHighScore()
        {
            // Taps perfectly until frenzy reaches its first level, so every entry recorded so far
            // must be Perfect.
            var made = StartRound("Endless");
            while (FocusManager.FrenzyLevel == 0) Play.TapOnTime();
            // The definition is read before the tap that makes it, so the last entry belongs to
            // this trick scored at frenzy x2: a trick worth 10 points gives 20.
            var trick = TrickManager.CurrentState.Definition;
            Play.TapOnTime();
            Assert.All(made, d => Assert.Equal(TrickScore.Perfect, d.score));
            Assert.Equal(2 * trick.Points, made[made.Count - 1].points);
            // The HUD shows the frenzy level with a burst, fades the frenzy in and drains its timer.
            var focus = GameObject.Find("Boot/Gameplay/Canvas/GamePlayPanel/Focus").GetComponent<Zalvevex.GUI.FocusGUI>();
            Assert.Equal("x2", focus.frenzyLevelLabel.text);
            Assert.True(focus.burstParticles.isPlaying && focus.frenzyGroup.alpha > 0);
            // frenzyTimers[0] drains from the start of frenzy and is expected between 0.01 and
            // 0.49 of full at this point.
            Assert.InRange(focus.frenzyTimers[0].fillAmount, 0.01f, 0.49f);

            var state = TrickManager.CurrentState;
            // The wrong tap is given on a trick whose definition is left or right, so on-time taps
            // continue until such a trick is current.
            while (!state.Definition.IsLeftOrRight) { Play.TapOnTime(); state = TrickManager.CurrentState; }
            // Outside frenzy a miss ends the round; in frenzy it only drops the frenzy level.
            Play.TapOnTime(wrong: true);
            Assert.Equal(0, FocusManager.FrenzyLevel);
            // The round must have ended within 100 frames; the loop stops as soon as it has, and
            // Assert.Fail names the case otherwise.
            for (int i = 0; i < 100 && RoundManager.IsRunning; i++) Program.Frames(1);
            if (RoundManager.IsRunning) Assert.Fail("round goes on");
            // The round's award splash comes first.
            for (int i = 0; i < 300 && GameObject.Find("Boot/Gameplay/Canvas/FreeModeResultPanel") == null; i++) Program.Frames(1);

            // The results panel must show this score and a high-score label, and the user's stored
            // high score must equal this score.
            int score = RoundManager.Score.Value;
            Assert.Contains("score [TextMeshProUGUI] \"" + score + "\"", Program.Run("show Boot/Gameplay/Canvas/FreeModeResultPanel"));
            Assert.Contains("highScoreLabel", Program.Run("show Boot/Gameplay/Canvas/FreeModeResultPanel"));
            Assert.Equal(score, Manager<UserManager>.Instance.HighScore.Value);
        }

        [Fact]
        public void InEndlessTheHudShowsThePointsLeftToPassTheNextFriendsHighScore()
        {
            Play.StartChangelogSeen();
            // Logs a new user in on the server under a random token, links a friend id taken from
            // token characters 3 to 11 (the first nine hex digits of the GUID, since the token
            // starts with "tok"), and posts 15 as that id's high score. The status codes are not
            // checked.
            string token = "tok" + System.Guid.NewGuid().ToString("N"), fb = token.Substring(3, 9);
            int status;
            BootScene.Server.Call("/user/logIn", "{\"token\":\"" + token + "\",\"platform\":\"Android\",\"device\":\"x\"}", out status);
            BootScene.Server.Call("/user/setFacebookId", "{\"token\":\"" + token + "\",\"fbId\":\"" + fb + "\"}", out status);
            BootScene.Server.Call("/team/addScore", "{\"token\":\"" + token + "\",\"score\":15,\"highscore\":15}", out status);
            // Up to 2000 frames for the login, then the client is given the same id as a fake
            // friend and waits again until a cached friend has the high score 15.
            for (int i = 0; i < 2000 && !Manager<UserManager>.Instance.IsLoggedIn; i++) Program.Frames(1);
            Program.Run("console AddFakeFriendId " + fb);
            for (int i = 0; i < 2000 && !Manager<FriendsManager>.Instance.FriendsCache.Exists(f => f.HighScore == 15); i++) Program.Frames(1);

            Play.OpenEndless();
            Program.Frames(2);
            Program.Run("tap left");
            Play.TapOnTime();
            // The label shows 15 minus the current score: after a tap worth 5 points it reads
            // "10".
            Assert.Contains("\"" + (15 - RoundManager.Score.Value) + "\"", Program.Run("show Boot/Gameplay/Canvas/GamePlayPanel/FriendHighscore"));
        }

        [Fact]
        public void MultiplierAndFocusTakenBeforeARoundActInItAndTheRoundUsesThemUp()
        {
            // Two multipliers give x3, which the Multiplier indicator shows, so the first trick
            // scores three times its points; the one focus lengthens the frenzy.
            var made = StartRound("Endless", "multiplier", "multiplier", "focus");
            Assert.Contains("\"x3\"", Program.Run("show Boot/Economy/Multiplier"));
            var trick = TrickManager.CurrentState.Definition;
            Play.TapOnTime();
            Assert.Equal(3 * trick.Points, made[0].points);
            while (FocusManager.FrenzyLevel == 0) Play.TapOnTime();
            // One focus level adds a third of the base frenzy time.
            Assert.InRange(FocusManager.FrenzyEndTime - Time.time, FocusManager.BaseFrenzyDuration * 4 / 3 - 0.2f, FocusManager.BaseFrenzyDuration * 4 / 3);
            // The HUD's frenzy timer starts from the focus level's longer cap.
            Assert.InRange(GameObject.Find("Boot/Gameplay/Canvas/GamePlayPanel/Focus/Timer").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.6f, 0.68f);

            while (FocusManager.FrenzyLevel > 0) Program.Frames(1);
            // With no more taps the frenzy runs out and the round ends; both consumables must then
            // be back at level 0, used up by this one round.
            for (int i = 0; i < 100 && RoundManager.IsRunning; i++) Program.Frames(1);
            Assert.False(RoundManager.IsRunning);
            Assert.Equal(0, ConsumableManager.GetItemById("multiplier").Level);
            Assert.Equal(0, ConsumableManager.GetItemById("focus").Level);
        }

        /// <summary>
        /// Each row gives frames early, wrong side, the expected judgment and whether the round
        /// fails. A tap 3 frames early on the right side is Okay and play goes on. A tap 8 frames
        /// early makes no trick and fails with MissingTap. A tap on time but on the wrong side also
        /// makes no trick and fails with WrongInput.
        /// </summary>
        [Theory]
        [InlineData(3, false, TrickScore.Okay, false)]
        [InlineData(8, false, null, true)]
        [InlineData(0, true, null, true)]
        public void ATapIsJudgedByItsTimeAndSide(int framesEarly, bool wrong, TrickScore? judged, bool fails)
        {
            var made = StartRound("Endless");
            Play.TapOnTime(framesEarly, wrong);
            // Three frames let the judgment and any fail take effect before the checks.
            Program.Frames(3);
            Assert.Equal(fails, !RoundManager.IsRunning);
            if (judged.HasValue) Assert.Equal(judged.Value, made[0].score);
            else Assert.Empty(made);
            if (fails) Assert.Equal(wrong ? FailReason.WrongInput : FailReason.MissingTap, RoundManager.LastFailReason);
        }

        [Fact]
        public void NoTapAtTheBounceFailsLate()
        {
            // After the kick-off, 60 frames with no tap pass the bounce, so the round ends with
            // LateTap.
            StartRound("Endless");
            Program.Frames(60);
            Assert.False(RoundManager.IsRunning);
            Assert.Equal(FailReason.LateTap, RoundManager.LastFailReason);
        }

        [Fact]
        public void CompletingAStageUnlocksTheNextAndAwardsExperienceAndItsTrick()
        {
            StageCompletedParams? completed = null;
            StartRound("Campaign");
            // The handler is added after the stage has started, which is early enough because
            // completion comes at the stage's end; on-time taps continue until it fires or the
            // round stops.
            CampaignMode.StageCompleted += p => completed = p;
            while (completed == null && RoundManager.IsRunning) Play.TapOnTime();
            // Only on-time taps were given, so the completion must be perfect and stage 2 becomes
            // the highest unlocked.
            Assert.True(completed.Value.isPerfect);
            Assert.True(CampaignMode.Stages.IsCompleted(1));
            Assert.Equal(2, CampaignMode.Stages.MaxUnlocked);
            Assert.True(ExperienceManager.Points > 0);
            Assert.True(Manager<AlertManager>.Instance.HasAlertOfType(typeof(TrickAward)));
            // The summary's Continue shows the new trick's splash, which gives the trick; none shows during the stage.
            var stall = Manager<TrickManager>.Instance.TrickDefinitions.Find(d => d.name == "Stall").TrickItem;
            Program.Frames(90);
            // Ninety frames after completion the trick is still not owned, because the award waits
            // for the summary's Continue.
            Assert.False(stall.IsOwned);
            Assert.Equal(string.Empty, Program.Run("click Boot/Gameplay/Canvas/StageSummaryScreen/continue"));
            // After Continue and 300 frames, Stall is owned, no alerts are left and the summary's
            // footer is showing.
            Program.Frames(300);
            Assert.True(stall.IsOwned && ShrekinhioAlertManager.Instance.IsEmpty);
            Assert.NotNull(GameObject.Find("Boot/Gameplay/Canvas/StageSummaryScreen/footer"));
        }

        [Fact]
        public void EscapeInAStageGoesThroughItsBackButtonToTheMainMenu()
        {
            StartRound("Campaign");
            Assert.Equal("CampaignGameplayScreen", PanelManager.Current.CurrentPanel.name);
            // Escape in the stage's gameplay screen must reach the main menu mode and panel within
            // one frame, with the Campaign button back in place.
            Program.Run("key escape");
            Program.Frames(1);
            Assert.Same(GameMode<MainMenuMode>.Instance, GameModeManager.CurrentMode);
            Assert.Equal("MainPanel", PanelManager.Current.CurrentPanel.name);
            Assert.NotNull(GameObject.Find("Boot/Gameplay/Canvas/GamePlayPanel/Campaign"));
        }

        [Fact]
        public void EndlessOpensOnlyAtItsLevelWithItsStageCompletedElseTheNoticeShows()
        {
            Play.StartChangelogSeen();
            Program.Frames(5);
            // The button's requiredStage and requiredLevel set the conditions. The first click
            // comes with neither met; the second comes after stage requiredStage + 1 is unlocked,
            // which the test expects to satisfy the stage condition. Both clicks must show the
            // attention notice and leave the mode unchanged. The level is raised only after the
            // second notice, and then one click opens Endless.
            var button = GameObject.Find("Boot/Gameplay/Canvas/GamePlayPanel/Endless").GetComponent<Zalvevex.GUI.OpenEndlessModeButton>();
            foreach (var console in new[] { "UnlockStage " + (button.requiredStage + 1), "LevelUpTo " + button.requiredLevel })
            {
                Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/Endless");
                Program.Frames(15);
                Assert.Contains(LocalizationManager.GetLocalizedText("attention_header"), Program.Run("show Boot/Menu/ModalWindow(Clone)"));
                Assert.False(GameModeManager.CurrentMode is EndlessMode);
                Program.Run("click Boot/Menu/ModalWindow(Clone)/buttonsParent/OK");
                Program.Frames(15);
                Program.Run("console " + console);
            }
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/Endless");
            Assert.True(GameModeManager.CurrentMode is EndlessMode);
        }

        [Fact]
        public void TheSixthStagesLevelUpWaitsForItsSummarysContinueAndTheBarKeepsThePointsPastTheLevel()
        {
            const string summary = "Boot/Gameplay/Canvas/StageSummaryScreen/";
            // Plays stages 1 to 6 in a row with every tap on time. The experience level must still
            // be 1 at each summary until its Continue is clicked, and it must be 2 after the sixth
            // stage, with the bar reading 26/150.
            StartRound("Campaign");
            for (int stage = 1; stage <= 6; stage++)
            {
                // From the second stage on, the summary's next-stage button starts the stage, then
                // its talking head is passed and the kick-off tap is given.
                if (stage > 1)
                {
                    Program.Run("click " + summary + "nextStageButton");
                    Play.PastTalkingHead();
                    Program.Run("tap left");
                }
                while (RoundManager.IsRunning) Play.TapOnTime();
                // Waits up to 150 frames for either the Continue button or the footer; Continue is
                // clicked only if it appeared, then up to 600 frames are allowed for the footer.
                for (int i = 0; i < 150 && GameObject.Find(summary + "continue") == null && GameObject.Find(summary + "footer") == null; i++) Program.Frames(1);
                Assert.Equal(1, ExperienceManager.Level);
                if (GameObject.Find(summary + "continue") != null) Program.Run("click " + summary + "continue");
                for (int i = 0; i < 600 && GameObject.Find(summary + "footer") == null; i++) Program.Frames(1);
            }
            Program.Frames(60);
            Assert.Equal(2, ExperienceManager.Level);
            Assert.Equal("26/150", GameObject.Find("Boot/Economy/ExperienceBar/pointsLabel").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        [Fact]
        public void NextStageStartsTheFollowingStageAndAFailedStageCanBeRestarted()
        {
            StartRound("Campaign");
            while (!CampaignMode.Stages.IsCompleted(1)) Play.TapOnTime();
            Program.Frames(90);
            // The stage events are subscribed only after stage 1 is done, so the counts cover what
            // follows: started is 1 after Next Stage and 2 after Restart, and failed is 1 after
            // the wrong tap.
            int failed = 0, started = 0;
            CampaignMode.StageFailed += () => failed++;
            CampaignMode.StageStarted += s => started++;

            Assert.Equal(string.Empty, Program.Run("click Boot/Gameplay/Canvas/StageSummaryScreen/nextStageButton"));
            Assert.Equal(2, CampaignMode.CurrentStage);
            Play.PastTalkingHead();
            Program.Run("tap left");
            Play.TapOnTime(wrong: true);
            Assert.Equal(1, failed);
            Assert.False(CampaignMode.Stages.IsCompleted(2));

            Program.Frames(90);
            Assert.Equal(string.Empty, Program.Run("click Boot/Gameplay/Canvas/CampaignGameplayScreen/Fail/Restart"));
            Assert.Equal(2, started);
            Assert.Equal(2, CampaignMode.CurrentStage);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AFailedStageIsSkippedForARewardedVideoOrElseForThePrice(bool adsOn)
        {
            StartRound("Campaign");
            Manager<AdController>.Instance.isAdEnabled = adsOn;
            // Adds 100 coins so the price can be paid, and reads the balance afterwards so the
            // comparison at the end is exact.
            CurrencyManager.AddCoins(100);
            int coins = CurrencyManager.Coins;
            Play.TapOnTime(wrong: true);
            Program.Frames(30);
            // With ads on, the fail screen offers the video skip, which keeps the coins and shows
            // rewardedVideo; with ads off it offers the price skip, which takes 100 coins. Either
            // way stage 1 counts as completed and stage 2 becomes current.
            Assert.Contains(adsOn ? "videoSkip" : "priceSkip", Program.Run("show Boot/Gameplay/Canvas/CampaignGameplayScreen/Fail/Skip"));
            Assert.Equal(string.Empty, Program.Run("click Boot/Gameplay/Canvas/CampaignGameplayScreen/Fail/Skip"));
            Program.Frames(3);
            Assert.True(CampaignMode.Stages.IsCompleted(1));
            Assert.Equal(2, CampaignMode.CurrentStage);
            Assert.Equal(adsOn ? coins : coins - 100, CurrencyManager.Coins);
            Assert.Equal(adsOn, UnityEngine.Advertisements.Advertisement.Shown.Contains("rewardedVideo"));
        }

        [Fact]
        public void WithAnInterstitialReadyAFailedStageOpensTheAdScreenWhoseContinueGoesBackToTheStage()
        {
            Play.StartChangelogSeen();
            // The ad configuration comes after the country code; then the clock passes the first-ad interval.
            for (int i = 0; i < 200 && !Geolocation.Instance.IsReady; i++) { Program.Frames(1); System.Threading.Thread.Sleep(5); }
            Program.Frames(20);
            // The clock is moved 5 minutes ahead for the ad rules; the finally block resets it so
            // later tests see an unshifted clock.
            UnbiasedTime.Instance.Offset = System.TimeSpan.FromMinutes(5);
            try
            {
                // The second failed round is the one after which an interstitial is due.
                Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/PlayLastStage");
                for (int round = 0; round < 2; round++)
                {
                    Program.Run("click Boot/Gameplay/Canvas/CampaignGameplayScreen/Fail/Restart");
                    Play.PastTalkingHead();
                    Program.Run("tap left");
                    Play.TapOnTime(wrong: true);
                    Program.Frames(150);
                }
                // Exactly one ad, the one named "video", must have been shown over the two fails;
                // the ad screen's Continue must then lead back to the stage's fail screen with its
                // Restart button.
                Assert.Equal(new[] { "video" }, UnityEngine.Advertisements.Advertisement.Shown);
                Assert.Equal(string.Empty, Program.Run("click Boot/Gameplay/Canvas/AdOnFailScreen/continueButton"));
                Program.Frames(30);
                Assert.NotNull(GameObject.Find("Boot/Gameplay/Canvas/CampaignGameplayScreen/Fail/Restart"));
            }
            finally { UnbiasedTime.Instance.Offset = System.TimeSpan.Zero; }
        }

        [Fact]
        public void TrickStatisticsCountMadePerfectAndMissedTricksAndAreSaved()
        {
            var data = Play.StartChangelogSeen();
            Program.Frames(5);
            Play.OpenEndless();
            Program.Frames(2);
            Program.Run("tap left");
            // The first tap is on time and the second is 3 frames early, which scores Okay as in
            // ATapIsJudgedByItsTimeAndSide, so Bounce has two made and one perfect. The 60 frames
            // with no tap then fail the next trick, counted under Bounce or Head depending on
            // which trick it was.
            Play.TapOnTime();
            Play.TapOnTime(3);
            Program.Frames(60);
            var bounce = StatsManager.Data.GetTrickStats("Bounce");
            Assert.Equal(2, bounce.tricksMade);
            Assert.Equal(1, bounce.perfectCount);
            Assert.Equal(1, bounce.failCount + StatsManager.Data.GetTrickStats("Head").failCount);

            // Play.Restart with the data from the first start starts the game again; the Bounce
            // count must still be there, which shows it was saved.
            Play.Restart(data);
            Assert.Equal(2, StatsManager.Data.GetTrickStats("Bounce").tricksMade);
        }

        [Fact]
        public void TheStageListShowsCompletedCurrentAndLockedStagesAndATileStartsItsStage()
        {
            Play.StartChangelogSeen();
            Program.Frames(5);
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/OpenCustomization");
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/Campaign");
            Program.Frames(2);
            // Clicking the first stage tile must start stage 1.
            Assert.Equal(string.Empty, Program.Run("click Boot/Gameplay/Canvas/StageList/container/Stage(Clone)"));
            Assert.Equal(1, CampaignMode.CurrentStage);
            Play.PastTalkingHead();
            Program.Run("tap left");
            while (!CampaignMode.Stages.IsCompleted(1)) Play.TapOnTime();

            // As on the next entry into the campaign.
            GameObject.Find("Boot/Gameplay/Canvas/StageList").GetComponent<Zalvevex.GUI.StageList>().Refresh();
            // Tile 0 is stage 1, completed perfectly, with its perfect overlay fully visible; tile
            // 1 is the current stage, marked and clickable; tile 2 is still locked.
            var tiles = GameObject.Find("Boot/Gameplay/Canvas/StageList/container").GetComponentsInChildren<Zalvevex.GUI.StageListButton>();
            Assert.Equal(1f, tiles[0].transform.Find("perfectTile").GetComponent<CanvasGroup>().alpha);
            Assert.True(tiles[1].transform.Find("currentTile").GetComponent<UnityEngine.UI.Image>().enabled);
            Assert.True(tiles[1].transform.Find("button").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(tiles[2].transform.Find("button").GetComponent<UnityEngine.UI.Button>().interactable);
        }

        [Fact]
        public void AStagesIntroAndTalkingHeadComeAtItsStartAndTheTalkingHeadTellsWhyAKickFailed()
        {
            Play.StartChangelogSeen();
            Program.Frames(5);
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/CampaignSummary/Play");
            // Seventy frames after Play, the intro shows stage number 1 and the talking head shows
            // the stage's start text.
            Program.Frames(70);
            Assert.Contains("stageNumber [CanvasGroup, TextMeshProUGUI, StageLabel] \"<size=+8>1</size>\"", Program.Run("show Boot/Gameplay/Canvas/CampaignGameplayScreen/StageIntro"));
            Assert.Contains(LocalizationManager.GetLocalizedText("talking_head.stage_start_1_1"), Program.Run("show TalkingHeadDisplay(Clone)"));
            // The kicks wait for the tips.
            Program.Run("tap left");
            Assert.False(RoundManager.IsRunning);
            Play.PastTalkingHead();
            // After the tips, the kick-off tap followed by 60 frames without a tap fails late: the
            // timing label reads LateTap and the talking head shows the tap_earlier feedback.
            Program.Run("tap left");
            Program.Frames(60);
            Assert.Contains("\"LateTap\"", Program.Run("show Boot/Gameplay/Canvas/TimingLabel"));
            Assert.Contains(LocalizationManager.GetLocalizedText("FailFeedback_tap_earlier"), Program.Run("show TalkingHeadDisplay(Clone)"));
        }

        [Fact]
        public void TheEndlessResultsShowTheNewBestInTheBestScoresTab()
        {
            StartRound("Endless");
            Play.TapOnTime();
            // One on-time tap and then none end the round, and the results panel appears within
            // 200 frames.
            for (int i = 0; i < 200 && GameObject.Find("Boot/Gameplay/Canvas/FreeModeResultPanel") == null; i++) Program.Frames(1);
            var tabs = Program.Run("show Boot/Gameplay/Canvas/FreeModeResultPanel/Tabs");
            // The tabs must have no team tab, and the list must show "Me" with this round's score
            // on the line after it, indented under the name, and the placeholder avatar.
            Assert.DoesNotContain("TeamTab\n", tabs);
            Assert.Contains("userName [Text] \"Me\"\n          score [TextMeshProUGUI] \"" + RoundManager.Score.Value + "\"", tabs);
            Assert.Contains("avatar [Image] sprite: AvatarPlaceholder", tabs);
        }

        [Fact]
        public void TheCameraGoesToTheMenusAnchorsAndFollowsTheKickerInARound()
        {
            Play.StartChangelogSeen();
            const string camera = "show Boot/Main Camera";
            // The camera pose is read from the show output: the menu anchor at start, the
            // customization anchor 90 frames after it opens, the menu again after Back, and a
            // different position once Endless is running.
            Assert.Contains("position (0.00, 1.40, 3.50) rotation (10.00, 180.00", Program.Run(camera));
            Program.Frames(5);
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/OpenCustomization");
            Program.Frames(90);
            Assert.Contains("position (0.50, 1.10, 2.00) rotation (10.00, 195.00", Program.Run(camera));
            Program.Run("click Boot/Menu/Customization/Back");
            Program.Frames(90);
            Assert.Contains("position (0.00, 1.40, 3.50)", Program.Run(camera));
            Play.OpenEndless();
            Program.Frames(60);
            Assert.DoesNotContain("position (0.00, 1.40, 3.50)", Program.Run(camera));
            Assert.Contains("textures: classic", Program.Run("show Boot/Gameplay/Ball"));
        }

        [Fact]
        public void ATapInTheLateWindowOfABounceBeforeTheTricksLastIsJudgedAgainstThatBounce()
        {
            var made = StartRound("Endless");
            // The round's first trick is a bounce trick, and NextBounceTime is read before any
            // waiting.
            var state = (BounceTrickState)TrickManager.CurrentState;
            float bounce = state.NextBounceTime;
            // The frame of the first of the trick's two bounces, then a tap just after it.
            while (Time.time < bounce) Program.Frames(1);
            // The tap on the trick's own side lands on the first frame at or after that bounce; it
            // must count against that bounce, with the round still running and one trick made. An
            // on-time tap then makes the second.
            Program.Run("tap " + (state.Parameters.side == TrickSide.Left ? "left" : "right"));
            Program.Frames(3);
            Assert.True(RoundManager.IsRunning);
            Assert.Single(made);
            Play.TapOnTime();
            Assert.Equal(2, made.Count);
        }

        [Fact]
        public void BothButtonsForEachBounceOfATwoButtonTrickWithTwoBouncesPassIt()
        {
            var made = StartRound("Campaign");
            // The stage's last trick, the head, is given a second bounce.
            var head = (BounceTrick)Manager<TrickManager>.Instance.TrickDefinitions.Find(d => d.name == "Head");
            // Bounce times 0.4 and 0.9, plus a second position added to the default variant, give
            // the head two bounces.
            head.BounceTimings = new List<float> { 0.4f, 0.9f };
            head.DefaultVariant.BouncePositions.Add(new Vector3(0f, 1.9f, 0.1f));
            while (TrickManager.CurrentState.Definition != head) Play.TapOnTime();
            // Each of the head's two bounces takes a tap and adds an entry, after which stage 1
            // must be completed within 30 frames.
            int before = made.Count;
            Play.TapOnTime();
            Play.TapOnTime();
            Assert.Equal(before + 2, made.Count);
            Program.Frames(30);
            Assert.True(CampaignMode.Stages.IsCompleted(1));
        }

        [Fact]
        public void AStallReleasedEarlyWithinTheToleranceScoresOkayNotPerfect()
        {
            Play.StartChangelogSeen();
            Program.Frames(5);
            Play.OpenEndless();
            // Stall is marked owned after Endless opens, then on-time taps continue until it is
            // the current trick.
            Manager<TrickManager>.Instance.TrickDefinitions.Find(d => d.name == "Stall").TrickItem.SetOwned(true);
            Program.Frames(2);
            var made = new List<RoundManager.TrickMadeData>();
            RoundManager.TrickMade.Add(d => made.Add(d));
            Program.Run("tap left");
            while (!(TrickManager.CurrentState is StallTrickState)) Play.TapOnTime();
            var stall = (StallTrickState)TrickManager.CurrentState;
            string side = stall.Parameters.side == TrickSide.Left ? "left" : "right";
            // Held at the snap, released about 0.2 s before the release time.
            while (Time.time + EngineLoop.FrameTime < stall.SnapTime + 0.05f) Program.Frames(1);
            // The wait above stops on the last frame whose next frame would reach SnapTime + 0.05,
            // because it compares Time.time plus one frame time against that mark; the release
            // wait works the same way against ReleaseTime - 0.2.
            Program.Run("hold " + side);
            int before = made.Count;
            while (Time.time + EngineLoop.FrameTime < stall.ReleaseTime - 0.2f) Program.Frames(1);
            Program.Run("release " + side);
            // Up to 30 frames for the stall to be judged; it must score Okay with the round still
            // running.
            for (int i = 0; i < 30 && made.Count == before; i++) Program.Frames(1);
            Assert.True(RoundManager.IsRunning);
            Assert.Equal(TrickScore.Okay, made[before].score);
        }

        [Fact]
        public void TheTimingDotsMeetAtTheBounceOfATrickMoreThanHalfASecondAway()
        {
            StartRound("Endless");
            var state = (BounceTrickState)TrickManager.CurrentState;
            float bounce = state.NextBounceTime;
            // The first bounce must be more than 0.7 s away. At its frame the dot on the trick's
            // side must be within one unit of x = 0.
            Assert.True(bounce - Time.time > 0.7f);
            while (Time.time < bounce) Program.Frames(1);
            var dot = GameObject.Find("Boot/Gameplay/Canvas/TimingIndicator/" + (state.Parameters.side == TrickSide.Left ? "leftDot" : "rightDot"));
            Assert.InRange(dot.transform.localPosition.x, -1f, 1f);
        }

        [Fact]
        public void TheStagesTimingLabelAndBackdropDestroyedWithTheirSceneNoLongerAnswerTheRoundsEvents()
        {
            Play.StartChangelogSeen();
            Program.Frames(5);
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/Campaign");
            Program.Frames(2);
            // Opens stage 1 directly, the same call StartRound makes for Campaign with
            // MaxUnlocked.
            CampaignMode.StartStage(CampaignMode.GetScript(1));
            Play.PastTalkingHead();
            var label = GameObject.Find("Boot/Gameplay/Canvas/TimingLabel").GetComponent<UnityEngine.UI.Text>();
            var backdrop = GameObject.Find("Boot/Gameplay/Canvas/CampaignGameplayScreen/Fail").GetComponent<CanvasGroup>();
            // The label goes with its object, the backdrop's fade alone.
            Object.Destroy(label.gameObject);
            Object.Destroy(backdrop.GetComponent<Zalvevex.GUI.GamePlayBackFade>());
            // One frame lets the destruction take effect before the backdrop's interactable flag
            // is recorded.
            Program.Frames(1);
            bool interactable = backdrop.interactable;

            Program.Run("tap left");
            // Neither the kick-off nor the fail may touch the backdrop or write to the label: the
            // flag stays as recorded and the text stays empty.
            Assert.Equal(interactable, backdrop.interactable);
            Play.TapOnTime(wrong: true);
            Assert.False(RoundManager.IsRunning);
            Assert.Equal(string.Empty, label.text);
        }

        [Fact]
        public void TheHudsIndicatorsSoundsAndKickButtonDestroyedWithTheirSceneNoLongerAnswerTheirEvents()
        {
            Play.StartChangelogSeen();
            Program.Frames(5);
            // Keeps the Multiplier indicator's text component; its parent object is destroyed
            // along with the Lives object.
            var multiplier = GameObject.Find("Boot/Economy/Multiplier").GetComponent<Zalvevex.MultiplierIndicator>().text;
            var kick = GameObject.Find("Boot/Gameplay/Canvas/Left").GetComponent<KickButton>();
            var frenzySound = GameObject.Find("Boot/Gameplay/Canvas/GamePlayPanel/Focus").GetComponent<AudioSource>();
            // The indicators go with their objects; the kick button's pause switch and the frenzy's sound alone.
            Object.Destroy(multiplier.transform.parent.gameObject);
            Object.Destroy(GameObject.Find("Boot/Economy/Lives"));
            Object.Destroy(kick.GetComponent<EnableComponentOnPause>());
            Object.Destroy(frenzySound.GetComponent<FrenzySound>());
            Program.Frames(1);
            // This text, read after the destruction, is the value that later events must leave
            // unchanged.
            string text = multiplier.text;

            // Pausing must leave the kick button enabled, because its pause switch is gone.
            PauseManager.SetPause(true);
            Assert.True(kick.enabled);
            PauseManager.SetPause(false);
            Play.OpenEndless();
            Program.Frames(2);
            foreach (var id in new[] { "multiplier", "life" })
            {
                ConsumableManager.AddItem(id);
                Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/PowerUps/Use" + char.ToUpper(id[0]) + id.Substring(1));
            }
            // Using a multiplier and a life must not change the text that was kept.
            Assert.Equal(text, multiplier.text);
            Program.Frames(60);
            // uiSound is the UI player's audio source, which must stay silent when the life is
            // spent.
            var uiSound = UISound.Player.GetComponent<AudioSource>();
            Program.Run("tap right");
            // The miss costs the life.
            Play.TapOnTime(wrong: true);
            Assert.True(RoundManager.IsRunning);
            Assert.False(uiSound.isPlaying);
            while (FocusManager.FrenzyLevel == 0) Play.TapOnTime();
            // The frenzy's audio source must stay silent once frenzy starts, because its
            // FrenzySound is gone.
            Assert.False(frenzySound.isPlaying);
            // Untapped kicks end the round, which a later test's start expects ended.
            for (int i = 0; i < 900 && RoundManager.IsRunning; i++) Program.Frames(1);
        }
    }
}
