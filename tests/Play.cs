using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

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

        /// <summary>Ends the run as the quit input does and starts the program again on the same data.</summary>
        public static void Restart(string dataPath)
        {
            Program.Run("quit");
            Start(dataPath);
        }
    }
}
