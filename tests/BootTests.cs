/*
 * Boots the game once and checks the first screen: the loading tip is shown, the language choice
 * is saved, and within five frames the boot progress reaches 1 with the CoreLayer scene loaded.
 * Then the quit command ends the application.
 */
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zalvevex;
using Zalvevex.Common;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void StartInitializesTheSceneAndRunsUntilQuit()
        {
            Play.Start();
            var tip = GameObject.Find("Boot/Initializer/Loading/Tip").GetComponent<UnityEngine.UI.Text>();
            Assert.Equal("TAP ON TIME TO KEEP THE BALL UP!", tip.text);
            // LocalizationManager.Initialize ran: the first run saves the language choice.
            Assert.True(PersistentStorage.HasKey("elmevex.language.current"));

            float progress = 0f;
            // Hooked only after Play.Start, so it sees the progress reported during the following
            // five frames.
            BootScene.Root.GetComponent<BootStrapper>().OnProgressChanged += p => progress = p;
            EngineLoop.RunFrames(5);
            Assert.Equal(1f, progress);
            Assert.True(SceneManager.GetSceneByName("CoreLayer").isLoaded);

            Assert.Equal(string.Empty, Program.Run("quit"));
            Assert.True(Application.hasQuit);
        }
    }
}
