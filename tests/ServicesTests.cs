/*
 * Checks the game's links to outside services: ads, purchases, analytics, notifications, network
 * state, score reporting, the country lookup and HTTP config requests. The tests drive the game
 * and then read what the test-side service classes record, such as shown ads, logged events,
 * scheduled notifications and submitted scores. xUnit builds a new instance for each test, so the
 * constructor starts a fresh session and Dispose restores the clock offset and reachability
 * afterwards. Time is moved through the UnbiasedTime offset instead of by running frames. This
 * lets ad intervals and blocks be crossed as minutes of game time. _data keeps the start's value
 * for restarting into a later session.
 */
using System;
using System.Linq;
using Area730.Notifications;
using Fabric.Answers;
using Host;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Xunit;
using Zalvevex;
using Zalvevex.Common;

namespace Game.Tests
{
    public class ServicesTests : IDisposable
    {
        /// <summary>
        /// The value from the start, which StartLaterSession passes to Play.Restart.
        /// </summary>
        readonly string _data;

        public ServicesTests()
        {
            // The offset is cleared before the start, so the ad timers begin from an unshifted
            // clock even if an earlier test moved it.
            UnbiasedTime.Instance.Offset = TimeSpan.Zero;
            _data = Play.StartChangelogSeen();
            // The ad configuration is fetched from the server stand-in after the country code: let
            // both answer before the clock is moved, since a configuration read later restarts
            // the first-ad interval from then.
            for (int i = 0; i < 200 && !Geolocation.Instance.IsReady; i++) { Program.Frames(1); System.Threading.Thread.Sleep(5); }
            // Twenty more frames with no condition cover the configuration request that follows
            // the country code.
            for (int i = 0; i < 20; i++) { Program.Frames(1); System.Threading.Thread.Sleep(5); }
        }

        static void PassMinutes(double minutes)
        {
            // Offsets accumulate, so PassMinutes(5) followed by PassMinutes(3) leaves the clock 8
            // minutes ahead.
            UnbiasedTime.Instance.Offset += TimeSpan.FromMinutes(minutes);
        }

        public void Dispose()
        {
            UnbiasedTime.Instance.Offset = TimeSpan.Zero;
            // Restores the reachability that the connection test sets to NotReachable.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>Plays an endless round that ends for want of a tap, then waits for the result panel and its ad.</summary>
        static void PlayLostRound()
        {
            // The mode is only opened when needed, so a second call plays again in the same
            // endless session.
            if (!(GameModeManager.CurrentMode is EndlessMode)) Play.OpenEndless();
            Program.Frames(2);
            Program.Run("tap left");
            Program.Frames(2);
            Assert.True(RoundManager.IsRunning);
            // No tap follows the first, so 200 frames let the round run out on its own.
            Program.Frames(200);
            Assert.False(RoundManager.IsRunning);
            // Leaving the result panel is the point where the interstitial is decided, so the ad
            // checks come right after this call.
            Program.Run("click Boot/Gameplay/Canvas/FreeModeResultPanel/continueButton");
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnInterstitialShowsAfterTheConfiguredRoundsButNeverToAPayingUser(bool paying)
        {
            if (paying)
            {
                // The purchase is marked as paid ahead of Buy, and 5 frames let it complete and
                // mark the user as paying.
                UnityPurchasing.PayNextPurchaseForTests("com.zalvevexinteractive.kickerinhoworld.gempack1");
                Manager<InAppManager>.Instance.Buy("com.zalvevexinteractive.kickerinhoworld.gempack1");
                Program.Frames(5);
                Assert.True(Manager<InAppManager>.Instance.IsPayingUser);
            }
            // Past the first-ad interval of the default configuration (30 s; 2 rounds).
            PassMinutes(5);
            PlayLostRound();
            // After 5 minutes the time interval has passed, but one round is below the two rounds
            // required, so nothing is shown yet.
            Assert.Empty(Advertisement.Shown);
            PassMinutes(5);
            PlayLostRound();
            // The second round meets both conditions; only the non-paying user gets the "video"
            // interstitial.
            if (paying) Assert.Empty(Advertisement.Shown);
            else Assert.Equal(new[] { "video" }, Advertisement.Shown);
        }

        [Fact]
        public void AfterAnOutageLongerThanTheCachingTimeoutTheFirstBucketsProviderShowsTheRewardedVideoAgain()
        {
            Program.Run("network off");
            // 3000 frames is a hundred seconds offline at 30 frames a second, which the test takes
            // as longer than the caching timeout.
            Program.Frames(30 * 100);
            Program.Run("network on");
            // Sixty frames after reconnection are allowed for the ads to be ready again before the
            // video is requested.
            Program.Frames(60);
            Manager<AdController>.Instance.ShowRewardedVideo();
            Program.Frames(3);
            Assert.Equal(new[] { "rewardedVideo" }, Advertisement.Shown);
        }

        [Fact]
        public void ARewardedVideoThatEndsAfterItsTimeoutCallsBackOnceWithFailure()
        {
            var results = new System.Collections.Generic.List<bool>();
            // A video longer than the timeout: it finishes on the frame after the timeout runs out.
            Manager<AdController>.Instance.rewardedVideoTimeout = 0;
            Manager<AdController>.Instance.ShowRewardedVideo(results.Add);
            Program.Frames(3);
            Assert.Equal(new[] { "rewardedVideo" }, Advertisement.Shown);
            // The callback runs exactly once with false; the later finish of the video adds no
            // true.
            Assert.Equal(new[] { false }, results);
        }

        [Fact]
        public void ACountryLookupSlowerThanTheCallersTimeoutAnswersTheCallerOnceWithNothing()
        {
            // A scene whose first caller makes the manager and waits less than a frame for its lookup.
            EngineLoop.Reset(Play.NewDataFolder());
            var codes = new System.Collections.Generic.List<string>();
            // The 0.01 s wait is shorter than a frame, so the caller is answered before the lookup
            // finishes.
            Geolocation.Instance.WaitAndGetCountryCode(codes.Add, 0.01f);
            for (int i = 0; i < 200 && !Geolocation.Instance.IsReady; i++) { Program.Frames(1); System.Threading.Thread.Sleep(5); }
            Program.Frames(2);
            // The lookup itself still finishes and stores a code.
            Assert.NotNull(Geolocation.Instance.CountryCode);
            // The list holds exactly one null: the caller got its timeout answer and was not
            // called again when the code arrived.
            Assert.Equal(new string[] { null }, codes);
        }

        [Fact]
        public void BlockingAdsKeepsTheInterstitialAwayUntilTheBlockEnds()
        {
            // The block is set before the clock moves at all.
            Program.Run("console AdBlock 600");
            PassMinutes(5);
            PlayLostRound();
            PassMinutes(3);
            PlayLostRound();
            // Rounds at 5 and 8 minutes show nothing, although two rounds have been played past
            // the first-ad interval.
            Assert.Empty(Advertisement.Shown);

            PassMinutes(4);
            PlayLostRound();
            // At 12 minutes the next round shows the interstitial.
            Assert.Equal(new[] { "video" }, Advertisement.Shown);
        }

        [Fact]
        public void ACompletedRewardedVideoCallsBackWithSuccessAndIsReported()
        {
            bool? result = null;
            Manager<AdController>.Instance.ShowRewardedVideo(ok => result = ok);
            Program.Frames(3);
            Assert.True(result);
            Assert.Equal(new[] { "rewardedVideo" }, Advertisement.Shown);
            // A completed video is logged under the same event name to both analytics providers.
            Assert.Contains(UnityEngine.Analytics.Analytics.customEvents, e => e.Key == CommonEvents.REWARDED_VIDEOS_COMPLETED);
            Assert.Contains(Answers.Events, e => e.Name == CommonEvents.REWARDED_VIDEOS_COMPLETED);
        }

        [Fact]
        public void AFinishedRoundIsLoggedToUnityAnalyticsAndAnswers()
        {
            PlayLostRound();
            Assert.Contains(UnityEngine.Analytics.Analytics.customEvents, e => e.Key == SpecificEvents.GAME_PLAYED);
            Assert.Contains(Answers.Events, e => e.Name == SpecificEvents.GAME_PLAYED);
        }

        [Fact]
        public void ClaimingTheDailyRewardSchedulesItsNotificationAndSwitchingOffCancelsIt()
        {
            // A hundred frames let the menu settle before the economy button is used.
            Program.Frames(100);
            // Program.Run returns an empty string when the click succeeds, so a non-empty answer
            // fails here.
            Assert.Equal(string.Empty, Program.Run("click Boot/Economy/OpenDailyRewards"));
            Program.Frames(12);
            Assert.Equal(string.Empty, Program.Run("click Boot/Menu/DailyRewards/claimButton"));
            Program.Frames(12);
            // Assert.Single requires exactly one scheduled notification with the daily reward's id
            // and returns it.
            var daily = Assert.Single(AndroidNotifications.Scheduled, n => n.Id == NotificationManager.IdOf("DailyReward"));
            // The delay must be about one day: between 23.9 and 24 hours, which allows for time
            // passing between the claim and the check.
            Assert.InRange(daily.DelayMilliseconds, (long)TimeSpan.FromHours(23.9).TotalMilliseconds, (long)TimeSpan.FromHours(24).TotalMilliseconds);

            // As the settings toggle does.
            NotificationManager.IsEnabled = false;
            // Switching notifications off cancels every scheduled notification, not only the daily
            // one.
            Assert.Empty(AndroidNotifications.Scheduled);
            // The default of 1 means the assertion only passes if 0 was actually written.
            Assert.Equal(0, PlayerPrefs.GetInt("elmevex.notifications.enabled", 1));
        }

        [Fact]
        public void AnEndlessRoundWithAFrenzyCompletesItsAchievementAndReportsTheBestScore()
        {
            // The quests drawn at random at the start would complete in the round with their awards.
            foreach (var quest in Manager<QuestManager>.Instance.ActiveQuests.ToList()) Manager<QuestManager>.Instance.RemoveQuest(quest);
            Play.OpenEndless();
            Program.Frames(2);
            Program.Run("tap left");
            while (FocusManager.FrenzyLevel == 0) Play.TapOnTime();
            int multiplier = FocusManager.FrenzyMultiplier;
            while (RoundManager.IsRunning) Play.TapOnTime(wrong: true);
            // The score is read before the 60 frames in which the result is reported.
            int score = RoundManager.Score.Value;
            Program.Frames(60);

            Assert.True(GameCenterStandIn.Achievements.ContainsKey("Frenzy" + multiplier));
            Assert.Contains(new System.Collections.Generic.KeyValuePair<string, long>(GameCenterController.BEST_SCORE_LEADERBOARD, score), GameCenterStandIn.Scores);
            // Every fifth level completes its achievement.
            Program.Run("console LevelUpTo 6");
            // Levels 2 to 6 are crossed, and of these only level 5 is a multiple of five, so
            // Level5 must be the only level achievement.
            Assert.Equal(new[] { "Level5" }, GameCenterStandIn.Achievements.Keys.Where(k => k.StartsWith("Level")));
        }

        void StartLaterSession()
        {
            // The first session ends as the player leaves its start mode for a game mode.
            Play.OpenEndless();
            Play.Restart(_data);
            // As at the start, 45 frames let the new session's menu come up.
            Program.Frames(45);
        }

        [Fact]
        public void TheStartScreenAdShowsInALaterSessionOnly()
        {
            // The first session shows no start-screen ad.
            Assert.Empty(Advertisement.Shown);
            StartLaterSession();
            Assert.Equal(new[] { "video" }, Advertisement.Shown);
        }

        [Fact]
        public void TheAwardedVideoButtonGivesItsPackOnlyWhenTheVideoCompletes()
        {
            const string button = "Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/RewardedVideoAward";
            // The offer is judged as the tab opens.
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/SettingsTabButton");
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTabButton");
            // With a failed result the click must neither queue an alert nor record the award
            // time.
            Advertisement.Result = ShowResult.Failed;
            Assert.Equal(string.Empty, Program.Run("click " + button));
            Program.Frames(3);
            Assert.True(Manager<AlertManager>.Instance.IsEmpty);
            Assert.False(PlayerPrefs.HasKey("elmevex.rewardedAward.lastTime"));

            Advertisement.Result = ShowResult.Finished;
            Program.Run("click " + button);
            Program.Frames(3);
            Assert.False(Manager<AlertManager>.Instance.IsEmpty);
            // Only a finished video grants the pack, which shows as a queued alert and a saved
            // award time.
            Assert.True(PlayerPrefs.HasKey("elmevex.rewardedAward.lastTime"));
        }

        [Fact]
        public void AFailedRewardedVideoTimesOutWithoutReward()
        {
            bool? result = null;
            Advertisement.Result = ShowResult.Failed;
            Manager<AdController>.Instance.ShowRewardedVideo(ok => result = ok);
            Program.Frames(3);
            // The failed show gives no answer by itself.
            Assert.Null(result);
            // 1200 frames is forty seconds at 30 frames a second, enough for the timeout to answer
            // false and to be logged.
            Program.Frames(30 * 40);
            Assert.False(result);
            Assert.Contains(Answers.Events, e => e.Name == CommonEvents.REWARDED_VIDEOS_TIMEOUT);
        }

        [Fact]
        public void PurchasesAndTheCharacterGenderAreLoggedToTheProviders()
        {
            UnityPurchasing.PayNextPurchaseForTests("com.zalvevexinteractive.kickerinhoworld.gempack1");
            Manager<InAppManager>.Instance.Buy("com.zalvevexinteractive.kickerinhoworld.gempack1");
            Program.Frames(5);
            Assert.Contains(UnityEngine.Analytics.Analytics.customEvents, e => e.Key == SpecificEvents.IN_APP_CURRENCY_GAIN);
            Assert.Contains(Answers.Events, e => e.Name == SpecificEvents.IN_APP_CURRENCY_GAIN);

            // The gender is logged from the menu of a later session.
            StartLaterSession();
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/OpenCharacter");
            Program.Frames(12);
            // The gender is logged as "Girl" in the Gender parameter of the event.
            Assert.Equal(string.Empty, Program.Run("click Boot/Menu/Character/Gender/girlBtn"));
            Assert.Contains(UnityEngine.Analytics.Analytics.customEvents, e => e.Key == SpecificEvents.CHARACTER_GENDER && (string)e.Value["Gender"] == "Girl");
            Assert.Contains(Answers.Events, e => e.Name == SpecificEvents.CHARACTER_GENDER);
        }

        [Fact]
        public void LosingAndRegainingTheConnectionIsNoticedAndShown()
        {
            // The "show" command returns a description of the board, and the tests search it for
            // child names.
            const string board = "show Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/MatchBoard";
            var changes = new System.Collections.Generic.List<bool>();
            NetworkManager.OnConnectionStatusChanged.Add(changes.Add);
            Assert.True(Manager<NetworkManager>.Instance.HasNetworkConnection);
            Assert.DoesNotContain("NoInternetLabel", Program.Run(board));

            Application.internetReachability = NetworkReachability.NotReachable;
            // 330 frames, eleven seconds, let the loss of the connection be noticed.
            Program.Frames(330);
            Assert.False(Manager<NetworkManager>.Instance.HasNetworkConnection);
            Assert.Contains("NoInternetLabel", Program.Run(board));
            // With no connection, the friends' highscores offer no connect button.
            Assert.DoesNotContain("connectFb", Play.FriendsHighscores());

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Program.Frames(160);
            // Each change is reported exactly once, first the loss and then the return.
            Assert.Equal(new[] { false, true }, changes);
            Assert.DoesNotContain("NoInternetLabel", Program.Run(board));
            // Back online, the board shows its not-in-team text in place of the no-internet label.
            Assert.Contains("notInTeamText", Program.Run(board));
        }

        [Fact]
        public void WithTheNetworkOffNoAdPlaysAndAFailedStageIsSkippedForItsPrice()
        {
            const string skip = "click Boot/Gameplay/Canvas/CampaignGameplayScreen/Fail/Skip";
            Assert.Equal(string.Empty, Program.Run("network off"));
            // The 100 coins pay for the skip; the stage fails for lack of taps during the 200
            // frames.
            CurrencyManager.AddCoins(100);
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/Campaign");
            Program.Frames(2);
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/PlayLastStage");
            Play.PastTalkingHead();
            Program.Run("tap left");
            Program.Frames(200);
            // The AdColony ad held from before does not open, and its provider leaves the pool.
            Program.Run(skip);
            Program.Frames(3);
            // The first Skip does not complete the stage.
            Assert.False(CampaignMode.Stages.IsCompleted(1));
            Program.Run(skip);
            Program.Frames(3);
            Assert.True(CampaignMode.Stages.IsCompleted(1));
            // The second Skip completes the stage and spends the 100 coins, leaving 0.
            Assert.Equal(0, CurrencyManager.Coins);
            Assert.Empty(AdColony.Ads.Shown);
        }

        [Fact]
        public void TheRateUsAlertComesOnceAtItsStageAndTheChoiceIsKept()
        {
            const string modal = "Boot/Gameplay/Canvas/ModalWindow(Clone)", next = "Boot/Gameplay/Canvas/StageSummaryScreen/continue";
            // Unlocking up to stage 15 makes PlayLastStage start the stage that carries the
            // rate-us alert.
            Program.Run("console UnlockStage 15");
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/Campaign");
            Program.Frames(2);
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/PlayLastStage");
            Play.PastTalkingHead();
            Program.Run("tap left");
            while (RoundManager.IsRunning) Play.TapOnTime();
            // Winning the stage queues the alert.
            Assert.True(Manager<AlertManager>.Instance.HasAlertOfType(typeof(RateUsAlert)));
            // The summary's Continue shows the stage's alerts over the gameplay screens.
            for (int i = 0; i < 90 && GameObject.Find(next) == null; i++) Program.Frames(1);
            Program.Run("click " + next);
            for (int i = 0; i < 300 && GameObject.Find(modal) == null; i++) Program.Frames(1);
            // A tap comes a second after the alert appears.
            Program.Frames(30);
            Assert.Contains("Rate us", Program.Run("show " + modal));
            Assert.Equal(string.Empty, Program.Run("click " + modal + "/buttonsParent/Ok"));
            // Ok opens the store page for the app's own identifier and stores the choice as 1.
            Assert.Equal("market://details?id=" + Application.identifier, Application.lastOpenedURL);
            Assert.Equal(1, PlayerPrefs.GetInt("elmevex.ratedUs", 0));

            CampaignMode.StartStage(CampaignMode.GetScript(15));
            Play.PastTalkingHead();
            Program.Run("tap left");
            while (RoundManager.IsRunning) Play.TapOnTime();
            Assert.True(CampaignMode.Stages.IsCompleted(15));
            // Winning stage 15 again does not queue the alert a second time.
            Assert.False(Manager<AlertManager>.Instance.HasAlertOfType(typeof(RateUsAlert)));
        }

        /// <summary>Starts a request of the remote config list to the given address and keeps its answer.</summary>
        static System.Collections.Generic.List<object> RequestConfig(string url, string postParams)
        {
            // The list stays empty until the callback adds the error and then the records, so a
            // count of 2 means the request was answered. The request runs as a coroutine, so the
            // caller must keep running frames.
            var answer = new System.Collections.Generic.List<object>();
            var runner = Manager<Zalvevex.Http.RequestRunner>.Instance;
            runner.StartCoroutine(runner.SendAndReceiveStringParams<Zalvevex.Http.ConfigRecord[]>(url, postParams, (error, records) =>
            {
                answer.Add(error);
                answer.Add(records);
            }));
            return answer;
        }

        static void UntilAnswered(System.Collections.Generic.List<object> answer)
        {
            // Returns without failing after 200 frames; the caller's asserts then report the
            // missing answer.
            for (int i = 0; i < 200 && answer.Count == 0; i++) { Program.Frames(1); System.Threading.Thread.Sleep(5); }
        }

        [Fact]
        public void ARequestWithoutParametersIsSentAsAGetAndAnswered()
        {
            // A null postParams makes this a GET; an answered request has a null error in
            // answer[0].
            var answer = RequestConfig(Zalvevex.Http.RequestRunner.BaseURL + "/config/getAll", null);
            UntilAnswered(answer);
            Assert.Equal(2, answer.Count);
            Assert.Null(answer[0]);
            Assert.Contains((Zalvevex.Http.ConfigRecord[])answer[1], r => r.Key == RemoteConfigManager.APPLY_REWARD_MULTIPLIER_CONFIG_KEY);
        }

        [Fact]
        public void ARequestAbortedAtItsTimeoutLeavesTheAnswerOfTheNextRequestAlone()
        {
            // A slow server: it sends its answer's headers at once and the body only after the timeout.
            var slow = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            slow.Start();
            var release = new System.Threading.ManualResetEventSlim();
            var served = new System.Threading.Thread(() =>
            {
                using (var client = slow.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var request = new System.Text.StringBuilder();
                    var buffer = new byte[1024];
                    while (!request.ToString().Contains("\r\n\r\n")) request.Append(System.Text.Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
                    const string body = "[{\"Key\":\"Stale\",\"Value\":true}]";
                    // Content-Length is body.Length, which matches the byte count because the body
                    // is ASCII only.
                    stream.Write(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\n\r\n"));
                    // The body waits until the test releases it, after the client has already
                    // timed out.
                    release.Wait();
                    stream.Write(System.Text.Encoding.ASCII.GetBytes(body));
                }
            }) { IsBackground = true };
            served.Start();
            var aborted = RequestConfig("http://127.0.0.1:" + ((System.Net.IPEndPoint)slow.LocalEndpoint).Port + "/config/getAll", string.Empty);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // The wait is capped at 20 seconds of real time, since the timeout runs on wall-clock
            // time.
            while (aborted.Count == 0 && clock.Elapsed.TotalSeconds < 20) { Program.Frames(1); System.Threading.Thread.Sleep(10); }
            Assert.Equal("Request timed out.", aborted[0]);

            // The next request, then the rest of the slow answer.
            var answer = RequestConfig(Zalvevex.Http.RequestRunner.BaseURL + "/config/getAll", string.Empty);
            release.Set();
            served.Join();
            slow.Stop();
            // The pause gives the stale body time to arrive before the second answer is read.
            System.Threading.Thread.Sleep(200);
            UntilAnswered(answer);
            Assert.Null(answer[0]);
            var records = (Zalvevex.Http.ConfigRecord[])answer[1];
            // The second request's records must come only from the config server, with nothing
            // from the stale body.
            Assert.DoesNotContain(records, r => r.Key == "Stale");
            Assert.Contains(records, r => r.Key == RemoteConfigManager.APPLY_REWARD_MULTIPLIER_CONFIG_KEY);
        }
    }
}
