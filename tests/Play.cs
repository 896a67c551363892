using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;
using Zalvevex;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the program as the host does, on a data folder of the test's own.</summary>
    public static class Play
    {
        public static string NewDataFolder()
        {
            return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        }

        public static string Start(string dataPath = null)
        {
            dataPath = dataPath ?? NewDataFolder();
            Debug.Output = TextWriter.Null;
            BootScene.Build(dataPath);
            EngineLoop.Step();
            return dataPath;
        }

        /// <summary>Starts on a new save that has seen this version's changelog, so none opens.</summary>
        public static string StartChangelogSeen()
        {
            var dataPath = NewDataFolder();
            Directory.CreateDirectory(dataPath);
            File.WriteAllText(Path.Combine(dataPath, "playerprefs.json"), "{\"elmevex.version_code\": \"" + Application.version + "\"}");
            return Start(dataPath);
        }

        /// <summary>Starts in the main menu (whose exit fades), reached from the first session's start through the league
        /// and its Back.</summary>
        public static void StartInTheMainMenu()
        {
            StartChangelogSeen();
            Program.Frames(20);
            Program.Run("click Boot/Menu/MainMenu/MainPanel/Tabs/HomeTab/LeagueButton");
            Program.Frames(30);
            Program.Run("click Boot/Menu/Online/League/BackButton");
            Program.Frames(30);
        }

        /// <summary>Plays frames until the campaign screen takes the kicks, tapping away the talking head's tips.</summary>
        public static void PastTalkingHead()
        {
            for (int i = 0; i < 300 && !Zalvevex.KickerinhoInput.IsActive; i++)
            {
                Program.Frames(1);
                Program.Run("click TalkingHeadDisplay(Clone)");
            }
        }

        /// <summary>The friends' high scores, in the endless results' best-scores tab, the results opened as a round's end opens them.</summary>
        public static string FriendsHighscores()
        {
            var results = BootScene.Gameplay.transform.Find("Canvas/FreeModeResultPanel").GetComponent<Zalvevex.GUI.FreeModeResultPanel>();
            if (!results.gameObject.activeSelf) results.Open();
            return Program.Run("show Boot/Gameplay/Canvas/FreeModeResultPanel/Tabs/BestScoresTab/FriendsHighscores");
        }

        /// <summary>Opens endless mode from the HUD once the console has completed the stage and reached the level that
        /// its button asks for; the stall trick that the stages give is taken back, so the rounds draw bounces alone.</summary>
        public static void OpenEndless()
        {
            var button = BootScene.Gameplay.transform.Find("Canvas/GamePlayPanel/Endless").GetComponent<Zalvevex.GUI.OpenEndlessModeButton>();
            Program.Run("console UnlockStage " + (button.requiredStage + 1));
            Program.Run("console LevelUpTo " + button.requiredLevel);
            Zalvevex.Common.Manager<TrickManager>.Instance.TrickDefinitions.Find(d => d.name == "Stall").TrickItem.SetOwned(false);
            Program.Run("click Boot/Gameplay/Canvas/GamePlayPanel/Endless");
        }

        /// <summary>Ends the run as the quit input does and starts the program again on the same data.</summary>
        public static void Restart(string dataPath)
        {
            Program.Run("quit");
            Start(dataPath);
        }

        /// <summary>Plays frames up to the given number of frames before the current bounce, then taps its side, or
        /// the other side when wrong (both buttons for a centre trick).</summary>
        public static void TapOnTime(int framesEarly = 0, bool wrong = false)
        {
            var state = (BounceTrickState)TrickManager.CurrentState;
            while (Time.time + EngineLoop.FrameTime * (1 + framesEarly) < state.NextBounceTime) Program.Frames(1);
            if (!state.Definition.IsLeftOrRight)
            {
                Program.Run("hold left");
                Program.Run("tap right");
                Program.Run("release left");
            }
            else Program.Run("tap " + ((state.Parameters.side == TrickSide.Left) != wrong ? "left" : "right"));
            Program.Frames(1);
        }
    }
}
