/*
 * Drives the game with Program.Run commands and frame steps, then checks what the player wears and
 * sees. The tests cover several things: bought appearance pieces survive a restart while unbought
 * ones fall back to defaults, the avatar's textures follow the body and pieces, a ball bought with
 * gems grants its buffs, and camera drag, locations, the country list and a destroyed kicker each
 * behave as checked. Every test begins with Play.StartChangelogSeen, and the tests that restart
 * keep its return value to hand to Play.Restart. Click and Equipped are the shared helpers the
 * tests assert through.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Zalvevex;
using Zalvevex.Common;
using Zalvevex.GUI;

namespace Game.Tests
{
    public class AvatarTests
    {
        /// <summary>
        /// Path prefix of the main menu's home tab, to which button names such as OpenCustomization
        /// are appended.
        /// </summary>
        const string Home = "Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/";

        /// <summary>
        /// Reads the ids from the AppearanceManager singleton reached through
        /// Manager&lt;T&gt;.Instance, so the tests compare ids rather than item objects.
        /// </summary>
        static string[] Equipped()
        {
            return Manager<AppearanceManager>.Instance.EquippedItems.Select(i => i.Id).ToArray();
        }

        static void Click(string path, int times = 1)
        {
            // The frames pass only after all clicks, so with times above 1 the clicks land in the
            // same frame. Each one must give empty output, or the test fails at the click itself.
            for (int i = 0; i < times; i++) Assert.Equal(string.Empty, Program.Run("click " + path));
            Program.Frames(3);
        }

        /// <summary>The textures of the avatar's submeshes (body, eyes, feet, hair, legs, torso).</summary>
        static string[] AvatarTextures()
        {
            // The array keeps the order of sharedMaterials, so the assertions compare textures
            // submesh by submesh, not as a set.
            var avatar = GameObject.Find("Boot/Gameplay/Kicker/Avatar").GetComponent<SkinnedMeshRenderer>();
            return avatar.sharedMaterials.Select(m => m.mainTexture.name).ToArray();
        }

        [Fact]
        public void ABoughtPieceStaysOnAfterARestartAndAnUnownedOneIsTakenOff()
        {
            var data = Play.StartChangelogSeen();
            var appearance = Manager<AppearanceManager>.Instance;
            Assert.Contains("Legs.Shorts", Equipped());

            var tracksuit = appearance.Config.GetItemById("Legs.Tracksuit");
            // With no coins Buy returns false. Adding exactly the price then lets it succeed and
            // leaves the balance at 0, which the end of the test checks.
            Assert.False(tracksuit.Buy());
            CurrencyManager.AddCoins(tracksuit.Price.coins);
            Assert.True(tracksuit.Buy());
            appearance.Equip(tracksuit);
            // Put on without buying: the next start replaces it with the default piece.
            appearance.Equip("Torso.Jersey");
            Play.Restart(data);

            Assert.Contains("Legs.Tracksuit", Equipped());
            Assert.DoesNotContain("Legs.Shorts", Equipped());
            // Torso.Jersey was only equipped, never bought, so the restart swapped it for
            // Torso.BoyShirt. The bought tracksuit replaced Legs.Shorts and stayed.
            Assert.Contains("Torso.BoyShirt", Equipped());
            Assert.Equal(0, CurrencyManager.Coins);
        }

        [Fact]
        public void TheGirlSetAndABoughtPieceAreWornAfterARestartAndTheAvatarIsBuiltFromThem()
        {
            var data = Play.StartChangelogSeen();
            Program.Frames(5);
            // The start wears the boy body with the default pieces, one texture per submesh.
            Assert.Equal(new[] { "boy", "eyes", "sneakers", "hair_short", "shorts", "shirt" }, AvatarTextures());
            Click(Home + "OpenCharacter");
            Click("Boot/Menu/Character/Gender/girlBtn");
            Assert.False(Manager<AppearanceManager>.Instance.IsMale);
            Click("Boot/Menu/Character/Back");

            Click(Home + "OpenCustomization");
            // Hair (ponytail, mohawk), feet (sneakers, boots), legs (shorts, tracksuit): the previews are put on.
            Click("Boot/Menu/Customization/Outfits/nextButton", 5);
            Assert.Contains("Legs.Tracksuit", Equipped());
            // The label holds the price followed by a TextMeshPro sprite tag for the coin icon.
            Assert.Equal("250<sprite name=Coin>", GameObject.Find("Boot/Menu/Customization/Outfits/buyButton/Label").GetComponent<TMPro.TextMeshProUGUI>().text);
            // 260 coins against the 250 price leave 10, checked after the buy.
            CurrencyManager.AddCoins(260);
            Click("Boot/Menu/Customization/Outfits/buyButton");
            Assert.Equal(10, CurrencyManager.Coins);
            // Still on the customization screen, the previews not bought (boots, mohawk) are still
            // worn beside the bought tracksuit and the girl body.
            Assert.Equal(new[] { "girl", "eyes", "boots", "hair_mohawk", "tracksuit", "top" }, AvatarTextures());
            // Leaving takes off the previews not bought.
            Click("Boot/Menu/Customization/Back");
            Play.Restart(data);
            Program.Frames(3);

            // After the restart only what was bought and chosen is kept: girl body and tracksuit,
            // while hair and feet are back to ponytail and sneakers.
            Assert.Equal(new[] { "girl", "eyes", "sneakers", "hair_ponytail", "tracksuit", "top" }, AvatarTextures());
        }

        [Fact]
        public void ABallAboveThePlayersLevelIsBoughtWithGemsAndItsBuffsActInTheNextRounds()
        {
            var data = Play.StartChangelogSeen();
            Program.Frames(5);
            // The quests drawn at random at the start would complete in the round with their awards.
            foreach (var quest in Manager<QuestManager>.Instance.ActiveQuests.ToList()) Manager<QuestManager>.Instance.RemoveQuest(quest);
            Click(Home + "OpenCustomization");
            Click("Boot/Menu/Customization/Tabs/BallsTab");
            // Two steps from the start of the ball list land on Ball.Golden, which the test checks
            // after leaving.
            Click("Boot/Menu/Customization/Balls/nextButton", 2);
            // 1500 coins are 90 gems, and each of the 2 levels skipped 50 more.
            Assert.Contains("\"190<sprite name=Diamond>\"", Program.Run("show Boot/Menu/Customization/Balls/gemButton"));
            // Exactly the 190 quoted (90 + 2 × 50), so the gem balance is 0 after the buy.
            CurrencyManager.AddGems(190);
            Click("Boot/Menu/Customization/Balls/gemButton");
            Click("Boot/Menu/Customization/Back");
            Assert.Equal("Ball.Golden", BallController.Instance.EquippedBall.Id);
            Assert.Equal(0, CurrencyManager.Gems);

            int coins = 0, points = 0;
            // Counters hooked to the buff events. Each award raises one, so the test can tell the
            // buffs acted during the round.
            CoinBuff.CoinAwarded += () => coins++;
            PointBuff.PointAwarded += () => points++;
            Play.OpenEndless();
            Program.Run("tap left");
            while (FocusManager.FrenzyLevel == 0) Play.TapOnTime();
            // Half the base frenzy time more.
            Assert.InRange(FocusManager.FrenzyEndTime - Time.time, FocusManager.BaseFrenzyDuration * 1.5f - 0.2f, FocusManager.BaseFrenzyDuration * 1.5f);
            Assert.True(points > 0 && coins > 0);
            while (RoundManager.IsRunning) Program.Frames(1);
            // The balance equals the CoinAwarded count, since the quests were removed and the ball
            // took all the gems, so every coin came from the buff.
            Assert.Equal(coins, CurrencyManager.Coins);

            // The next stage (the fourth) done perfectly gives 22 experience points, and a fifth more.
            Play.Restart(data);
            Program.Frames(5);
            Click("Boot/Gameplay/Canvas/GamePlayPanel/Campaign");
            // Starts the highest unlocked stage directly, skipping the stage list.
            CampaignMode.StartStage(CampaignMode.GetScript(CampaignMode.Stages.MaxUnlocked));
            Play.PastTalkingHead();
            Program.Run("tap left");
            // Read after the first tap so that only the points of this stage's play are counted.
            int before = ExperienceManager.Points;
            while (RoundManager.IsRunning) Play.TapOnTime();
            // 22 plus a fifth, 4.4, is 26.4, which comes out as 26 whole points.
            Assert.Equal(26, ExperienceManager.Points - before);
        }

        [Fact]
        public void DraggingOnTheCustomisationScreenTurnsTheCamera()
        {
            Play.StartChangelogSeen();
            Program.Frames(5);
            Click(Home + "OpenCustomization");
            var camera = GameObject.Find("Boot/Main Camera").transform;
            float yaw = camera.eulerAngles.y;
            // Half the screen's width is half the largest turn, 30 degrees.
            Assert.Equal(string.Empty, Program.Run("drag Boot/Menu/Customization/Rotate 540 0"));
            // The turn is 15 degrees to the negative side. Mathf.Repeat maps −15 to 345 whatever
            // the starting yaw, and the check holds to two decimal places.
            Assert.Equal(345f, Mathf.Repeat(camera.eulerAngles.y - yaw, 360f), 2);
        }

        [Fact]
        public void ABoughtLocationIsLoadedAndLoadedAgainAfterARestart()
        {
            var data = Play.StartChangelogSeen();
            Program.Frames(5);
            Assert.Equal("park", LocationManager.CurrentLocation.id);
            Click(Home + "OpenLocations");
            // The #2 suffix names the second clone in the list. The first is the park, the
            // location the game starts in.
            const string beach = "Boot/Menu/Locations/List/container/elementPrefab(Clone)#2/";
            // Exactly the unlock price, so the balance is 0 after the buy.
            CurrencyManager.AddGems(Location.unlockGemPrice);
            Click(beach + "buyButton");
            Assert.Equal(0, CurrencyManager.Gems);
            Click(beach + "button");
            // Gives the location time to load before its id and the return to the main panel are
            // checked.
            Program.Frames(90);
            Assert.Equal("beach", LocationManager.CurrentLocation.id);
            Assert.True(GameObject.Find("Boot/Menu/MainMenu/MainPanel").activeInHierarchy);

            Play.Restart(data);
            Program.Frames(5);
            Assert.Equal("beach", LocationManager.CurrentLocation.id);
        }

        [Fact]
        public void TheCountryDropDownListsTheCountriesWithTheirFlagsAndKeepsTheOneChosen()
        {
            Play.StartChangelogSeen();
            Program.Frames(5);
            Click(Home + "OpenCountries");
            Click("Boot/Menu/Countries/Drop/Preview");
            var rows = GameObject.Find("Boot/Menu/Countries/Drop/DropList").GetComponentsInChildren<DropDownElement>();
            Assert.Equal(new[] { "Poland", "Germany", "United Kingdom", "Spain", "Brazil" }, rows.Select(r => r.text.text));
            // Flag sprites are named by country code in the same order as the row texts.
            Assert.Equal(new[] { "PL", "DE", "GB", "ES", "BR" }, rows.Select(r => r.image.sprite.name));
            // #3 is the third row, United Kingdom, in the order checked above.
            Click("Boot/Menu/Countries/Drop/DropList/elementPrefab(Clone)#3");
            // Choosing a row closes the list, so its object no longer exists.
            Assert.Null(GameObject.Find("Boot/Menu/Countries/Drop/DropList"));
            Assert.Equal("United Kingdom", GameObject.Find("Boot/Menu/Countries/Drop").GetComponent<CountryDropDownPanel>().SelectedItem.DataCache.countryName);
        }

        [Fact]
        public void AKickerDestroyedWithItsSceneNoLongerFollowsTheEquippedBody()
        {
            Play.StartChangelogSeen();
            Program.Frames(5);
            var kicker = GameObject.Find("Boot/Gameplay/Kicker");
            var animator = kicker.GetComponent<Animator>();
            // Unity destroys the component only at the end of the frame, hence the frame that
            // follows.
            Object.Destroy(kicker.GetComponent<KickerController>());
            Program.Frames(1);
            Manager<AppearanceManager>.Instance.Config.DefaultGirl.Equip();
            Assert.False(Manager<AppearanceManager>.Instance.IsMale);
            // With the controller gone, nothing passes the new body to the animator, so the flag
            // keeps the boy's value.
            Assert.True(animator.GetBool(Animator.StringToHash("isMale")));
        }
    }
}
