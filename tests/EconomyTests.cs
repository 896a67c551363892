/*
 * Tests the currencies, experience, power-ups, quests, daily rewards and store purchases through
 * the menus and through the managers directly. Each test gets a fresh instance: the constructor
 * zeroes the shared UnbiasedTime offset and starts the game, and Dispose zeroes the offset again
 * so moved time does not leak into the next test. PassTime moves game time forward by adding to
 * that offset, which is how the quest and daily reward timers are advanced. Click and
 * ClickModalButton wait a fixed number of frames around every tap so screens and modal windows
 * have faded in before they are used.
 */
using System;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Zalvevex;
using Zalvevex.Common;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds one instance per test, so the constructor serves as setup and Dispose as
    /// teardown.
    /// </summary>
    public class EconomyTests : IDisposable
    {
        const string Panels = "Boot/Menu/";
        const string ModalButtons = Panels + "ModalWindow(Clone)/buttonsParent";

        public EconomyTests()
        {
            // Zeroed before the start so timers read against unshifted time from the first frame.
            UnbiasedTime.Instance.Offset = TimeSpan.Zero;
            Play.StartChangelogSeen();
            Program.Frames(2);
        }

        public void Dispose()
        {
            UnbiasedTime.Instance.Offset = TimeSpan.Zero;
        }

        /// <summary>
        /// GameObject.Find gives null for a missing path, so a missing label fails here with a
        /// NullReferenceException rather than an assertion.
        /// </summary>
        static string Text(string path)
        {
            return GameObject.Find(path).GetComponent<TextMeshProUGUI>().text;
        }

        static void Click(string path)
        {
            Assert.Equal(string.Empty, Program.Run("click " + path));
            // A screen fades in for 0.3 s before it takes taps.
            Program.Frames(12);
        }

        /// <summary>Taps the button of the open modal window at the index.</summary>
        static void ClickModalButton(int index)
        {
            // By the button itself: the labels of some end in a space, which an input line loses.
            // The window takes taps once it has faded in.
            Program.Frames(12);
            // Buttons come in hierarchy order, so index 0 is the first button under buttonsParent.
            var button = GameObject.Find(ModalButtons).GetComponentsInChildren<UnityEngine.UI.Button>()[index];
            button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            Program.Frames(12);
        }

        static void ShowAlerts()
        {
            Click("Boot/Economy/OpenAlerts");
            // Leaves time for the queued alerts to play and grant their awards.
            Program.Frames(90);
        }

        static void PassTime(TimeSpan time)
        {
            // Offsets add up, so several calls in one test move time further each time.
            UnbiasedTime.Instance.Offset += time;
        }

        [Fact]
        public void LabelsShowTheBalanceAndGemsConvertToCoins()
        {
            CurrencyManager.AddGems(12);
            Assert.Equal("12", Text("Boot/Economy/Gems/label"));

            Click("Boot/Economy/OpenStore");
            Click(Panels + "Store/ConvertCoins");
            Assert.Equal("Get 250 coins for your gems?", Text(Panels + "ModalWindow(Clone)/content"));
            ClickModalButton(0);

            // 12 gems less the 10 that the conversion takes leave 2, for 250 coins.
            Assert.Equal(250, CurrencyManager.Coins);
            Assert.Equal("250", Text("Boot/Economy/Coins/label"));
            Assert.Equal("2", Text("Boot/Economy/Gems/label"));
        }

        [Fact]
        public void ConvertingWithTooFewGemsIsRefused()
        {
            // One gem short of the 10 the conversion needs, so an alert appears and no modal
            // window opens.
            CurrencyManager.AddGems(9);
            Click("Boot/Economy/OpenStore");
            Click(Panels + "Store/ConvertCoins");
            Assert.Equal("Not enough gems", Text(Panels + "Store/ConvertCoins/alertPrefab(Clone)"));
            Assert.Null(GameObject.Find(Panels + "ModalWindow(Clone)"));
            // The alert goes away at the end of its animation.
            Program.Frames(30);
            Assert.Null(GameObject.Find(Panels + "Store/ConvertCoins/alertPrefab(Clone)"));
            Assert.Equal(9, CurrencyManager.Gems);
            Assert.Equal(0, CurrencyManager.Coins);
        }

        [Fact]
        public void LevelUpAlertRaisesTheLevelAtTheThresholdsAndGivesItsGems()
        {
            ExperienceManager.AddExperience(99, false);
            // 99 is one point below the level 2 threshold of 100.
            Assert.False(ExperienceManager.CanLevelUp);
            // 260 points pass the thresholds of level 2 (100) and 3 (250), not of level 4 (450).
            Manager<StageAwards>.Instance.AddExperience(161, false);
            // Adding experience only queues a LevelUpAlert. The level rises when the alert is
            // shown.
            Assert.Equal(1, ExperienceManager.Level);
            Assert.True(Manager<AlertManager>.Instance.HasAlertOfType(typeof(LevelUpAlert)));

            ShowAlerts();
            Assert.Equal(3, ExperienceManager.Level);
            // Going from level 1 to 3 gives 10 gems in all.
            Assert.Equal(10, CurrencyManager.Gems);
            Assert.True(Manager<AlertManager>.Instance.IsEmpty);
        }

        [Fact]
        public void LevelStopsAtTheLastLevelOfTheCurve()
        {
            Program.Run("console LevelUpTo 3");
            Assert.Equal(3, ExperienceManager.Level);
            // 20 is past the curve's last level, so the level stops at 10 and no further level up
            // is possible.
            Program.Run("console LevelUpTo 20");
            Assert.Equal(10, ExperienceManager.Level);
            Assert.False(ExperienceManager.CanLevelUp);
        }

        [Fact]
        public void PowerUpsAreBoughtCountedAndConsumed()
        {
            CurrencyManager.AddCoins(500);
            Click("Boot/Economy/OpenStore");
            Click(Panels + "Store/BuyLife/button");
            // The packs: 1 at 150, 3 at 405, 10 at 1200 coins.
            ClickModalButton(1);
            // The second pack, 3 lives for 405 coins, leaves 500 − 405 = 95.
            Assert.Equal(95, CurrencyManager.Coins);
            Assert.Equal(3, ConsumableManager.ItemCount("life"));
            Assert.Equal("3", Text(Panels + "Store/BuyLife/owned"));
            Assert.Equal("3", Text("Boot/Economy/LifeCount/Label"));

            // Using a life takes one from the count and updates both counters.
            Click("Boot/Gameplay/Canvas/GamePlayPanel/PowerUps/UseLife");
            Assert.Equal(2, ConsumableManager.ItemCount("life"));
            Assert.Equal(1, ConsumableManager.GetItemById("life").Level);
            Assert.Equal("2", Text("Boot/Economy/LifeCount/Label"));
            // Counts only the active icon clones under Lives.
            Assert.Equal(1, GameObject.Find("Boot/Economy/Lives").transform.Cast<Transform>().Count(t => t.name == "iconGo(Clone)" && t.gameObject.activeSelf));
        }

        [Fact]
        public void PowerUpPackTooDearIsRefusedAndLevelStopsAtItsMaximum()
        {
            CurrencyManager.AddCoins(1199);
            // The ten-pack at factor 0.8 is the 1200-coin pack, one coin more than the balance, so
            // neither the count nor the coins change.
            Assert.False(ConsumableManager.BuyItem("life", 10, 0.8f));
            Assert.Equal(0, ConsumableManager.ItemCount("life"));
            Assert.Equal(1199, CurrencyManager.Coins);

            Assert.True(ConsumableManager.BuyItem("life", 5, 1f));
            for (int i = 0; i < 5; i++) ConsumableManager.ConsumeItem("life");
            // Level stops at ConsumableItem.maxLevel however many items are consumed.
            Assert.Equal(ConsumableItem.maxLevel, ConsumableManager.GetItemById("life").Level);
            Assert.Equal(2, ConsumableManager.ItemCount("life"));
        }

        [Fact]
        public void QuestsFillTheirSlotsProgressFromPlayAndCompleteWithTheirAward()
        {
            var quests = ShrekinhoQuestManager.Instance;
            Click("Boot/Economy/OpenQuests");
            // The scene's draw: start a frenzy (200 coins), 10 tricks in a row (100 coins) and 50 endless tricks.
            Assert.Equal(3, quests.ActiveQuests.Count);
            Assert.Equal("Start a frenzy", Text(Panels + "Quests/QuestList/elementPrefab(Clone)/Description"));

            Play.OpenEndless();
            Program.Run("tap left");
            while (FocusManager.FrenzyLevel == 0) Play.TapOnTime();
            // The frenzy run completes two of the three quests, leaving the endless-tricks one.
            Assert.Single(quests.ActiveQuests);
            while (RoundManager.IsRunning) Program.Frames(1);
            ShowAlerts();
            // The two completed quests pay 200 + 100 = 300 when the alerts are shown.
            Assert.Equal(300, CurrencyManager.Coins);

            // One new quest per 240 minutes.
            PassTime(TimeSpan.FromMinutes(250));
            Click("Boot/Economy/OpenQuests");
            // 250 minutes cover one 240-minute step, so one empty slot fills again.
            Assert.Equal(2, quests.ActiveQuests.Count);
        }

        [Fact]
        public void QuestIsSkippedAndAnotherBoughtWithGems()
        {
            var quests = ShrekinhoQuestManager.Instance;
            Click("Boot/Economy/OpenQuests");
            Click(Panels + "Quests/QuestList/elementPrefab(Clone)/removeButton");
            // Confirming the removal leaves two of the three quests.
            ClickModalButton(0);
            Assert.Equal(2, quests.ActiveQuests.Count);

            // Without gems the store opens instead.
            Click(Panels + "Quests/BuyQuest");
            // With no gems the confirm opens the store and adds no quest.
            ClickModalButton(0);
            Assert.Equal(2, quests.ActiveQuests.Count);
            Assert.NotNull(GameObject.Find(Panels + "Store"));
            Click(Panels + "ModalWindow(Clone)/closeButton");

            CurrencyManager.AddGems(10);
            Click("Boot/Economy/OpenQuests");
            Click(Panels + "Quests/BuyQuest");
            // Just after the last quest the price is near the maximum, 10 gems.
            ClickModalButton(0);
            Assert.Equal(3, quests.ActiveQuests.Count);
            // 10 gems less the price leave 1, so the price was 9, just under the maximum.
            Assert.Equal(1, CurrencyManager.Gems);
        }

        [Fact]
        public void DailyRewardIsReadyEachDayAndClaimedWithItsItems()
        {
            // Waits until the first reward is ready.
            Program.Frames(100);
            Click("Boot/Economy/OpenDailyRewards");
            Click(Panels + "DailyRewards/claimButton");
            // The first day's reward is 100 coins. Once claimed, the button is gone.
            Assert.Equal(100, CurrencyManager.Coins);
            Assert.Null(GameObject.Find(Panels + "DailyRewards/claimButton"));

            PassTime(TimeSpan.FromDays(1));
            Click("Boot/Economy/OpenDailyRewards");
            Click(Panels + "DailyRewards/claimButton");
            // The second day's reward is 5 gems.
            Assert.Equal(5, CurrencyManager.Gems);
            // After two claims the next reward number is 3. The 1 is only the default when the key
            // is missing.
            Assert.Equal(3, PersistentStorage.GetInt("elmevex.dailyrewards.lastNum", 1));
        }

        [Fact]
        public void MissedStreakIsKeptForGemsOrRestarts()
        {
            var daily = Manager<DailyRewardsManager>.Instance;
            daily.claimReward();
            PassTime(TimeSpan.FromDays(1));
            daily.claimReward();
            // Three days without a claim break the streak.
            PassTime(TimeSpan.FromDays(3));
            CurrencyManager.AddGems(20);
            Click("Boot/Economy/OpenDailyRewards");
            // Two days of the week kept: 20 gems.
            Assert.Equal("Keep streak 20<sprite name=Diamond>", Text(Panels + "dailyRewardsPopup/positiveText"));
            Click(Panels + "dailyRewardsPopup/buttonPositive");
            // The 5 gems of the second day plus the 20 added, less the 20 paid, leave 5. The
            // streak goes on at reward 3.
            Assert.Equal(5, CurrencyManager.Gems);
            Assert.Equal(3, daily.RewardNum);
            Assert.False(daily.isRewardMissed());

            PassTime(TimeSpan.FromDays(3));
            Click("Boot/Economy/OpenDailyRewards");
            Click(Panels + "dailyRewardsPopup/negativeButton");
            // Declining after another missed run restarts at reward 1, which is ready at once.
            Assert.Equal(1, daily.RewardNum);
            Assert.True(daily.isRewardReady);
        }

        [Fact]
        public void AwardsPackDrawsItsAwardFromTheConfig()
        {
            Program.Run("console AddAwardsPack");
            ShowAlerts();
            bool coins = CurrencyManager.Coins == 100, gems = CurrencyManager.Gems == 5;
            bool item = ConsumableManager.Items.Sum(i => ConsumableManager.ItemCount(i.Id)) == 1;
            // The pack draws exactly one of coins, gems or a single item.
            Assert.Equal(1, (coins ? 1 : 0) + (gems ? 1 : 0) + (item ? 1 : 0));
            Assert.True(Manager<AlertManager>.Instance.IsEmpty);
        }

        [Fact]
        public void StorePurchaseIsAnsweredUnpaidAndChangesNothing()
        {
            const string Offers = Panels + "Store/Offers/";
            Click("Boot/Economy/OpenStore");
            Assert.Equal("Double rewards", Text(Offers + "Remove ads/Rewards/label"));
            Click(Offers + "Gem pack 1");
            Click(Offers + "Remove ads");
            // UnityPurchasing answers both offers declined, so no gems or ad removal follow.
            Assert.Equal(0, CurrencyManager.Gems);
            Assert.False(Manager<InAppManager>.Instance.IsPayingUser);
            Assert.False(Manager<RemoveAdsManager>.Instance.MicropaymentPurchased);

            // Only a paid answer, which this test asks for itself, gives the gems or removes the ads.
            UnityPurchasing.PayNextPurchaseForTests("com.zalvevexinteractive.kickerinhoworld.gempack1");
            Click(Offers + "Gem pack 1");
            // Gem pack 1 gives 100 gems once it is paid.
            Assert.Equal(100, CurrencyManager.Gems);
            UnityPurchasing.PayNextPurchaseForTests("com.zalvevexinteractive.kickerinhoworld.disableads");
            Click(Offers + "Remove ads");
            Assert.True(Manager<RemoveAdsManager>.Instance.MicropaymentPurchased);
            // Once ads are removed, the offer leaves the store.
            Assert.Null(GameObject.Find(Offers + "Remove ads"));
        }

        [Fact]
        public void TheStoreOpensOverTheMainMenuAndClosesBackToIt()
        {
            Click("Boot/Economy/OpenStore");
            // The store shows no Restore button.
            Assert.Null(GameObject.Find(Panels + "Store/Restore"));
            Click(Panels + "Store/Close");
            Assert.NotNull(GameObject.Find(Panels + "MainMenu/MainPanel/Tabs/HomeTab"));
        }

        [Fact]
        public void TheExperienceBarShowsTheLevelsProgressAndANewLevel()
        {
            ExperienceManager.AddExperience(50, false);
            Program.Frames(60);
            // 50 of the 100 points needed for level 2.
            Assert.Equal("50/100", Text("Boot/Economy/ExperienceBar/pointsLabel"));
            ExperienceManager.AddExperience(70, false);
            Program.Frames(60);
            ExperienceManager.LevelUp();
            Program.Frames(60);
            Assert.Equal("2", Text("Boot/Economy/ExperienceBar/levelLabel"));
            // 120 points less the 100 used by the level up leave 20. The new threshold is left
            // unchecked.
            Assert.StartsWith("20/", Text("Boot/Economy/ExperienceBar/pointsLabel"));
        }

        [Fact]
        public void TheQuestsButtonMarksANewQuestUntilTheQuestsAreClosed()
        {
            var mark = GameObject.Find("Boot/Economy/OpenQuests/achtungImage").GetComponent<UnityEngine.UI.Image>();
            Click("Boot/Economy/OpenQuests");
            Click(Panels + "Quests/QuestList/elementPrefab(Clone)/removeButton");
            ClickModalButton(0);
            // Opening the alerts leaves the quest list, which clears the mark.
            Click("Boot/Economy/OpenAlerts");
            Assert.False(mark.enabled);
            PassTime(TimeSpan.FromDays(1));
            ShrekinhoQuestManager.Instance.UpdateQuests();
            // A day later a quest fills the freed slot and the mark shows again.
            Assert.True(mark.enabled);
        }

        [Fact]
        public void TheDailyRewardsButtonPulsesWhileARewardIsReady()
        {
            var button = GameObject.Find("Boot/Economy/OpenDailyRewards").transform;
            Program.Frames(100);
            Assert.True(Manager<DailyRewardsManager>.Instance.isRewardReady);
            Program.Frames(5);
            // While a reward is ready the button pulses, so its scale dips below 1.
            Assert.True(button.localScale.x < 1f);
            Manager<DailyRewardsManager>.Instance.claimReward();
            Program.Frames(30);
            // After the claim the pulse stops and the scale settles at exactly 1.
            Assert.Equal(1f, button.localScale.x);
        }

        [Fact]
        public void APaidPurchasePlaysThePurchaseSound()
        {
            var sound = UISound.Player.GetComponent<AudioSource>();
            Program.Frames(60);
            Manager<InAppManager>.Instance.Buy("com.zalvevexinteractive.kickerinhoworld.gempack1");
            Program.Frames(3);
            // The declined answer plays no purchase sound.
            Assert.False(sound.isPlaying);
            UnityPurchasing.PayNextPurchaseForTests("com.zalvevexinteractive.kickerinhoworld.gempack1");
            Manager<InAppManager>.Instance.Buy("com.zalvevexinteractive.kickerinhoworld.gempack1");
            Program.Frames(3);
            // Only the paid answer, which runs ProcessPurchase, plays the sound.
            Assert.True(sound.isPlaying);
        }

        [Fact]
        public void TheQuestMarkTheQuestPriceAndTheExperienceBarDestroyedWithTheirSceneFollowNoMoreQuestsOrPoints()
        {
            Click("Boot/Economy/OpenQuests");
            Click(Panels + "Quests/QuestList/elementPrefab(Clone)/removeButton");
            ClickModalButton(0);
            var price = GameObject.Find(Panels + "Quests/BuyQuest/canvasGroup").GetComponent<CanvasGroup>();
            Click(Panels + "Quests/Back");
            var mark = GameObject.Find("Boot/Economy/OpenQuests/achtungImage").GetComponent<UnityEngine.UI.Image>();
            var level = GameObject.Find("Boot/Economy/ExperienceBar/levelLabel").GetComponent<TextMeshProUGUI>();
            Assert.False(mark.enabled);
            Assert.Equal(1f, price.alpha);
            // Destroyed as a scene's unload destroys its objects.
            foreach (var part in new Component[] { mark, price, level })
                UnityEngine.Object.Destroy(part.transform.parent.gameObject);
            Program.Frames(1);

            // A new quest fills the free slot, and a level is gained.
            PassTime(TimeSpan.FromDays(1));
            ShrekinhoQuestManager.Instance.UpdateQuests();
            Program.Run("console LevelUpTo 2");
            Program.Frames(30);
            Assert.False(mark.enabled);
            Assert.Equal(1f, price.alpha);
            // None of the destroyed parts changed: the mark stays off, the price stays fully
            // opaque and the level label still reads 1.
            Assert.Equal("1", level.text);
        }
    }
}
