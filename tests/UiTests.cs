using UnityEngine;
using UnityEngine.UI;
using Host;
using Xunit;

namespace Game.Tests
{
    public class UiTests
    {
        [Fact]
        public void AClickOpensTheButtonsPanelUnlessTheButtonIsOff()
        {
            Play.StartChangelogSeen();
            Program.Frames(10);
            const string help = "Boot/Menu/MainPanel/Tabs/HomeTab/HelpButton";
            GameObject.Find(help).GetComponent<Button>().interactable = false;
            Assert.Equal(string.Empty, Program.Run("click " + help));
            Program.Frames(12);
            Assert.Null(GameObject.Find("Boot/Menu/HelpPanel"));

            GameObject.Find(help).GetComponent<Button>().interactable = true;
            Program.Run("click " + help);
            Program.Frames(12);
            Assert.NotNull(GameObject.Find("Boot/Menu/HelpPanel"));
        }
    }
}
