using System.Linq;
using Xunit;
using Zalvevex;
using Zalvevex.Common;

namespace Game.Tests
{
    public class AvatarTests
    {
        static string[] Equipped()
        {
            return Manager<AppearanceManager>.Instance.EquippedItems.Select(i => i.Id).ToArray();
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
    }
}
