using System.Linq;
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
            BootScene.Root.GetComponent<BootStrapper>().OnProgressChanged += p => progress = p;
            EngineLoop.RunFrames(5);
            Assert.Equal(1f, progress);
            Assert.True(SceneManager.GetSceneByName("CoreLayer").isLoaded);

            Assert.Equal(string.Empty, Program.Run("quit"));
            Assert.True(Application.hasQuit);
        }

        [Fact]
        public void UnknownInputIsAnsweredAndTheRunGoesOn()
        {
            Play.Start();
            Assert.StartsWith("unknown input: jump", Program.Run("jump"));
            Assert.Contains("Tip [Text, LocalizeLabel]", Program.Run("show Boot"));
            Assert.False(Application.hasQuit);
        }

        [Fact]
        public void ManagerInitializesOnceAndIsFoundFromTheScene()
        {
            Play.Start();
            var found = Manager<AlertManager>.Instance;
            Assert.Same(GameObject.Find("Boot/Managers").GetComponent<AlertManager>(), found);
            Assert.True(found.IsEmpty);
            found.EnqueueAlert(new TestAlert());
            // A second Init must not run Initialize again, which would drop the queue.
            found.Init();
            Assert.False(found.IsEmpty);
        }
    }
}
