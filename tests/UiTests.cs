/*
 * Clicking the help button on the main menu's home tab, with the changelog already seen, opens the
 * help panel.
 */
using UnityEngine;
using Host;
using Xunit;

namespace Game.Tests
{
    public class UiTests
    {
        [Fact]
        public void AClickOnHelpOpensTheHelpPanel()
        {
            Play.StartChangelogSeen();
            Program.Frames(10);
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/HelpButton");
            Program.Frames(12);
            Assert.NotNull(GameObject.Find("Boot/Menu/HelpPanel"));
        }
    }
}
