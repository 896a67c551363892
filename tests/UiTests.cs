using UnityEngine;
using UnityEngine.UI;
using Host;
using Xunit;
using Zalvevex;
using Zalvevex.GUI;

namespace Game.Tests
{
    public class UiTests
    {
        [Fact]
        public void ClickRunsTheButtonListenersAndPlaysTheClickSound()
        {
            Play.Start();
            var go = new GameObject("Play", typeof(Button), typeof(UISoundButton));
            go.transform.SetParent(BootScene.Root.transform, false);
            int clicks = 0;
            go.GetComponent<Button>().onClick.AddListener(() => clicks++);

            Assert.Equal(string.Empty, Program.Run("click Boot/Play"));
            Assert.Equal(1, clicks);
            Assert.True(UISound.Player.IsPlaying);

            go.GetComponent<Button>().interactable = false;
            Program.Run("click Boot/Play");
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void TweenAnimationListPlaysItsStepsInOrderAndCompletes()
        {
            Play.Start();
            var list = new GameObject("Intro").AddComponent<TweenAnimationsList>();
            // Without a clickable the steps run one after another by themselves.
            list.clickable = null;
            var move = new GameObject("Move").AddComponent<MoveElement>();
            move.end.position = new Vector3(0f, 2f, 0f);
            move.duration = 1f;
            var wait = new GameObject("Wait").AddComponent<WaitForDelay>();
            JsonUtility.FromJsonOverwrite("{\"delay\": 0.5}", wait);
            list.animations.Add(move);
            list.animations.Add(wait);

            bool done = false;
            list.StartAnimation(() => done = true);
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(move.element.transform.position.y, 0.8f, 1.2f);
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(2f, move.element.transform.position.y, 3);
            Assert.False(done);
            EngineLoop.RunSeconds(0.5f);
            Assert.True(done);
        }
    }
}
