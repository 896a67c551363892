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
        const string Home = "Boot/Menu/MainPanel/Tabs/HomeTab/";

        static string[] Equipped()
        {
            return Manager<AppearanceManager>.Instance.EquippedItems.Select(i => i.Id).ToArray();
        }

        static void Click(string path, int times = 1)
        {
            for (int i = 0; i < times; i++) Assert.Equal(string.Empty, Program.Run("click " + path));
            Program.Frames(3);
        }

        /// <summary>The textures of the avatar's submeshes (body, eyes, feet, hair, legs, torso).</summary>
        static string[] AvatarTextures()
        {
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
            Assert.False(tracksuit.Buy());
            CurrencyManager.AddCoins(tracksuit.Price.coins);
            Assert.True(tracksuit.Buy());
            appearance.Equip(tracksuit);
            // Put on without buying: the next start replaces it with the default piece.
            appearance.Equip("Torso.Jersey");
            Play.Restart(data);

            Assert.Contains("Legs.Tracksuit", Equipped());
            Assert.DoesNotContain("Legs.Shorts", Equipped());
            Assert.Contains("Torso.BoyShirt", Equipped());
            Assert.Equal(0, CurrencyManager.Coins);
        }

        [Fact]
        public void TheGirlSetAndABoughtPieceAreWornAfterARestartAndTheAvatarIsBuiltFromThem()
        {
            var data = Play.StartChangelogSeen();
            Program.Frames(5);
            Assert.Equal(new[] { "boy", "eyes", "sneakers", "hair_short", "shorts", "shirt" }, AvatarTextures());
            Click(Home + "OpenCharacter");
            Click("Boot/Menu/Character/Gender/girlBtn");
            Assert.False(Manager<AppearanceManager>.Instance.IsMale);
            Click("Boot/Menu/Character/Back");

            Click(Home + "OpenCustomization");
            // Hair (ponytail, mohawk), feet (sneakers, boots), legs (shorts, tracksuit): the previews are put on.
            Click("Boot/Menu/Customization/Outfits/nextButton", 5);
            Assert.Contains("Legs.Tracksuit", Equipped());
            Assert.Equal("250<sprite name=Coin>", GameObject.Find("Boot/Menu/Customization/Outfits/buyButton/Label").GetComponent<TMPro.TextMeshProUGUI>().text);
            CurrencyManager.AddCoins(260);
            Click("Boot/Menu/Customization/Outfits/buyButton");
            Assert.Equal(10, CurrencyManager.Coins);
            Assert.Equal(new[] { "girl", "eyes", "boots", "hair_mohawk", "tracksuit", "top" }, AvatarTextures());
            // Leaving takes off the previews not bought.
            Click("Boot/Menu/Customization/Back");
            Play.Restart(data);
            Program.Frames(3);

            Assert.Equal(new[] { "girl", "eyes", "sneakers", "hair_ponytail", "tracksuit", "top" }, AvatarTextures());
        }
    }
}
