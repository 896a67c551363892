using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zalvevex;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.GUI;

namespace Host
{
    /// <summary>
    /// The economy of the boot scene: the store, analytics, notifications, quests, daily rewards,
    /// the power-ups and the console commands under Managers, the alert splashes, and the screens
    /// of coins, gems, power-ups, quests, daily rewards and the store on a canvas of their own,
    /// "Economy", with its panel manager and modal windows.
    /// </summary>
    public static partial class BootScene
    {
        static partial void BuildEconomy()
        {
            Child(Managers, "InApp", typeof(InAppManager), typeof(RemoveAdsManager), typeof(GemInAppHandler), typeof(InAppPurchaseSound));
            Child(Managers, "Analytics", typeof(AnalyticsManager), typeof(UnityAnalyticsProvider),
                typeof(Zalvevex.Common.FabricAnswersAnalyticsProvider));
            Child(Managers, "Notifications", typeof(NotificationManager));
            // The quests follow the round's events, which its manager creates as it wakes: it wakes
            // before the quest manager, which hooks the saved quests at once.
            Child(Managers, "RoundManager", typeof(RoundManager));
            Child(Managers, "Quests", typeof(ShrekinhoQuestManager));
            Child(Managers, "DailyRewards", typeof(DailyRewardsManager));
            Child(Managers, "Consumables", typeof(LifeConsumable), typeof(MultiplierConsumable), typeof(FocusConsumable));
            Child(Managers, "ConsoleCommands", typeof(ConsoleCommands));
            BuildAlertSplashes();

            var canvas = Child(Root, "Economy", typeof(Canvas));
            Child(canvas, "Coins", typeof(CurrencyLabel));
            var gems = Child(canvas, "Gems", typeof(CurrencyLabel));
            Set(gems.GetComponent<CurrencyLabel>(), "_currency", CurrencyLabel.Currency.Gems);
            foreach (var label in canvas.GetComponentsInChildren<CurrencyLabel>(true))
                CurrencyParticles(label.gameObject);
            var lives = Child(canvas, "LifeCount", typeof(ConsumableCountLabel));
            lives.GetComponent<ConsumableCountLabel>().consumableId = "life";
            Child(lives, "Label", typeof(TextMeshProUGUI));

            Set(Child(canvas, "Lives", typeof(LifeIndicator)).GetComponent<LifeIndicator>(), "_consumableId", "life");
            var multiplier = Child(canvas, "Multiplier", typeof(MultiplierIndicator)).GetComponent<MultiplierIndicator>();
            multiplier.itemId = "multiplier";
            multiplier.text.text = "x{0}";
            multiplier.starIcons = new List<GameObject>();
            for (int i = 1; i <= ConsumableItem.maxLevel; i++)
                multiplier.starIcons.Add(Child(multiplier.gameObject, "Star" + i));
            Child(canvas, "ExperienceBar", typeof(AddCurrencyAnimation), typeof(ExperienceBar));

            // The economy's screens are panels of the menu canvas.
            var panels = Root.transform.Find("Menu").gameObject;

            var store = Child(panels, "Store", typeof(InAppPanel));
            var alert = Get<FloatingAlert>(store.GetComponent<InAppPanel>(), "_alertPrefab").gameObject;
            alert.AddComponent<RectTransform>();
            alert.AddComponent<TextMeshProUGUI>();
            alert.SetActive(false);
            // The alert's animation ends it: the clip's last event calls Complete.
            var fade = new AnimationClip();
            fade.AddEvent(JsonUtility.FromJson<AnimationEvent>(ValuesOf(typeof(AnimationEvent), alert.name)));
            alert.AddComponent<Animation>().clip = fade;
            Child(store, "Restore", typeof(Button), typeof(RestoreButton));
            // The power-ups are taken on the gameplay screen before a round.
            var consumeList = Child(Root.transform.Find("Gameplay/Canvas/GamePlayPanel").gameObject, "PowerUps",
                typeof(CanvasGroup), typeof(ConsumableConsumeList));
            foreach (var id in new[] { "Life", "Multiplier", "Focus" })
            {
                Child(store, "Buy" + id, typeof(RectTransform), typeof(ConsumablePurchaseButton)).GetComponent<ConsumablePurchaseButton>().consumableId = id.ToLower();
                Child(consumeList, "Use" + id, typeof(Button), typeof(Image), typeof(ConsumableConsumeButton)).GetComponent<ConsumableConsumeButton>().consumableId = id.ToLower();
            }
            Child(store, "ConvertCoins", typeof(RectTransform), typeof(Button), typeof(ConvertCoinsButton));
            Child(store, "Close", typeof(Button), typeof(BackButton)).GetComponent<Button>().onClick.AddListener(store.GetComponent<InAppPanel>().Hide);
            // The store's products: each button asks the store for its product, as the scene's buttons
            // do; the remove-ads offer names the reward multiplier it brings and goes once bought.
            var offers = Child(store, "Offers", typeof(RectTransform));
            foreach (var product in Get<Zalvevex.Common.InAppConfig>(Managers.transform.Find("InApp").GetComponent<InAppManager>(), "_config").inAppConfig)
            {
                var id = product.productId;
                var offer = Child(offers, product.name, typeof(Button));
                offer.GetComponent<Button>().onClick.AddListener(() => Manager<InAppManager>.Instance.Buy(id));
                if (id.EndsWith("disableads"))
                {
                    Set(offer.AddComponent<DisableAdsShopStub>(), "_parentFrame", offers);
                    Child(offer, "Rewards", typeof(MultipleAwardButton));
                }
            }

            var quests = Child(panels, "Quests", typeof(Panel), typeof(QuestsPanel));
            Child(quests, "Counter", typeof(Counter));
            var list = Child(quests, "QuestList", typeof(QuestList));
            Set(list.GetComponent<QuestList>(), "_container", list.transform);
            Object.DestroyImmediate(list.transform.Find("container").gameObject);
            Opener(quests, panels.GetComponent<PanelManager>().FirstOpen);
            var buyQuest = Child(quests, "BuyQuest", typeof(Button), typeof(QuestResetButton));
            buyQuest.GetComponent<Button>().onClick.AddListener(buyQuest.GetComponent<QuestResetButton>().Click);
            // Each quest's row has its remove button.
            var questRow = Get<QuestUIElement>(list.GetComponent<QuestList>(), "_elementPrefab").gameObject;
            Child(questRow, "removeButton", typeof(Image), typeof(Button));
            RowButton(list.GetComponent<QuestList>(), "removeButton", row => row.RemoveQuest);

            var daily = Child(panels, "DailyRewards", typeof(DailyRewardsPanel)).GetComponent<DailyRewardsPanel>();
            var days = Get<Transform>(daily, "_buttonContainer").gameObject;
            for (int i = 1; i <= 7; i++)
                Child(days, "Day" + i, typeof(DailyRewardsListElement));
            var claimText = Get<TextMeshProUGUI>(daily, "_claimButtonText");
            claimText.transform.SetParent(Get<Button>(daily, "_claimButton").transform, false);
            JsonUtility.FromJsonOverwrite(ValuesOf(typeof(TextMeshProUGUI), claimText.name), claimText);
            claimText.gameObject.AddComponent<LocalizeLabel>().textMeshPro = true;
            var popup = Get<DailyRewardsPopup>(daily, "_dailyRewardsPopup");
            popup.transform.SetParent(panels.transform, false);
            Set(popup, "_openOnExit", daily);
            var ok = Child(popup.gameObject, "negativeButton", typeof(Image), typeof(Button));
            Get<TextMeshProUGUI>(popup, "_negativeText").transform.SetParent(ok.transform, false);
            ok.GetComponent<Button>().onClick.AddListener(popup.Close);
            Get<Panel>(daily, "_alertPanel").transform.SetParent(panels.transform, false);
            Opener(daily.gameObject, panels.GetComponent<PanelManager>().FirstOpen);

            // The alerts screen plays the queued alerts one after another, then goes back to the main menu.
            var alerts = Child(panels, "Alerts", typeof(AlertsPanel)).GetComponent<AlertsPanel>();
            Object.DestroyImmediate(alerts.nextPanel.gameObject);
            alerts.nextPanel = panels.transform.Find("MainMenu/MainPanel").GetComponent<Panel>();

            // The menus open these screens; here a button for each. The store's opens it over the current panel.
            Child(canvas, "OpenStore", typeof(Image), typeof(Button), typeof(InAppMenuButton));
            foreach (var panel in new Panel[] { quests.GetComponent<Panel>(), daily, alerts })
                Child(canvas, "Open" + panel.name, typeof(Button)).GetComponent<Button>().onClick.AddListener(panel.Open);
            var openQuests = canvas.transform.Find("OpenQuests").gameObject;
            Add(openQuests, new[] { typeof(QuestAchtung) });
            var achtung = openQuests.GetComponent<QuestAchtung>();
            Object.DestroyImmediate(achtung._questsPanel.gameObject);
            achtung._questsPanel = quests.GetComponent<QuestsPanel>();
            var pulse = canvas.transform.Find("OpenDailyRewards").gameObject;
            Add(pulse, new[] { typeof(RectTransform), typeof(ButtonTween), typeof(DailyRewardsButtonPulse) });
            Object.DestroyImmediate(Get<ButtonTween>(pulse.GetComponent<DailyRewardsButtonPulse>(), "_button").gameObject);
            Set(pulse.GetComponent<DailyRewardsButtonPulse>(), "_button", pulse.GetComponent<ButtonTween>());
        }

        /// <summary>The splashes the awards and alerts play: each ends after a short delay.</summary>
        static void BuildAlertSplashes()
        {
            var manager = (ShrekinhioAlertManager)Managers.GetComponent<AlertManager>();
            foreach (var splash in new Component[] { manager.oneAwardAnimationPrefab, manager.awardsPackAnimationPrefab,
                manager.questDoneAnimation, manager.levelUpAnimation, manager.newTrickAnimation })
            {
                Add(splash.gameObject, new[] { typeof(WaitForDelay) });
                splash.gameObject.SetActive(false);
            }
        }
    }
}
