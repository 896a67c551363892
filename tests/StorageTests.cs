/*
 * Checks that values written to PersistentStorage outlive a restart and that Clear empties them
 * for good. It also checks that queued alerts are restored and shown in order, that alerts of
 * unknown classes are dropped, and that Timer delays follow game time, real time or an abort.
 * Play.Restart takes the data that Play.Start returned.
 */
using System;
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;
using Zalvevex;
using Zalvevex.Common;

namespace Game.Tests
{
    public class StorageTests
    {
        [Fact]
        public void SavedValuesAreReadInTheNextRunAndClearEmptiesThem()
        {
            var data = Play.Start();
            PersistentStorage.SetInt("test.int", 42);
            PersistentStorage.SetString("test.string", "kick");
            PersistentStorage.SetDate("test.date", new DateTime(2026, 12, 14, 10, 0, 0));
            PersistentStorage.SetStringList("test.list", new List<string> { "a", "b" });
            // Restarting with the data from Play.Start makes the getters below read what the
            // setters stored, not values held only in memory.
            Play.Restart(data);
            Assert.Equal(42, PersistentStorage.GetInt("test.int"));
            Assert.Equal("kick", PersistentStorage.GetString("test.string"));
            Assert.Equal(new DateTime(2026, 12, 14, 10, 0, 0), PersistentStorage.GetDate("test.date"));
            Assert.Equal(new[] { "a", "b" }, PersistentStorage.GetStringList("test.list"));

            PersistentStorage.Clear();
            Assert.False(PersistentStorage.HasKey("test.int"));
            // The second restart checks that Clear is kept in storage, not only in the running
            // session.
            Play.Restart(data);
            Assert.False(PersistentStorage.HasKey("test.string"));
        }

        [Fact]
        public void QueuedAlertsSurviveARestartAndShowInOrder()
        {
            var data = Play.Start();
            ExperienceManager.AddExperience(100, false);
            AlertManager.Instance.EnqueueAlert(new LevelUpAlert(10));
            AlertManager.Instance.PushAlert(new GemsAward(5, "test"));
            Play.Restart(data);

            bool done = false;
            AlertManager.Instance.ShowAll(() => done = true);
            // The pushed award comes first; the level-up waits for its splash to end.
            Assert.Equal(5, CurrencyManager.Gems);
            Assert.Equal(1, ExperienceManager.Level);
            // Two seconds lets the splash end; only then does the level reach 2, gems go from 5 to
            // 15 and the callback run.
            EngineLoop.RunSeconds(2f);
            Assert.Equal(2, ExperienceManager.Level);
            Assert.Equal(15, CurrencyManager.Gems);
            Assert.True(done);
            Assert.True(AlertManager.Instance.IsEmpty);
        }

        [Fact]
        public void AQueuedAlertWhoseClassIsGoneIsSkippedAndTheRestShow()
        {
            Play.Start();
            AlertManager.Instance.EnqueueAlert(new GemsAward(5, "test"));
            Program.Run("console Save");
            // Alerts saved by a version whose class this one no longer has, at the head and at the tail.
            var saved = PersistentStorage.GetStringList("elmevex.alert");
            // Each unknown entry is a type name, a line break and an empty body, with one before
            // and one after the real award so both ends of the queue are tried.
            PersistentStorage.SetStringList("elmevex.alert", new List<string> { "Zalvevex.RemovedAlert\n{}", saved[0], "Zalvevex.RemovedAlert\n{}" });
            Program.Run("console Load false");

            bool done = false;
            AlertManager.Instance.ShowAll(() => done = true);
            EngineLoop.RunSeconds(2f);
            // Only the real award's 5 gems arrive, so the unknown entries were skipped without
            // stopping the queue.
            Assert.Equal(5, CurrencyManager.Gems);
            Assert.True(done);
            Assert.True(AlertManager.Instance.IsEmpty);
        }

        [Fact]
        public void TimerRunsOnGameTimeUnlessRealTimeAndCanBeAborted()
        {
            Play.Start();
            var fired = new List<string>();
            Timer.InvokeDelayed(0.5f, () => fired.Add("game"));
            // Passing true makes this delay count real time, so it still fires while the game is
            // paused.
            Timer.InvokeDelayed(0.5f, () => fired.Add("real"), true);
            var aborted = Timer.InvokeDelayed(0.1f, () => fired.Add("aborted"), true);
            aborted.Abort();
            // The kicker drives the time scale each frame; a pause stops game time.
            PauseManager.SetPause(true);
            // During one paused second the real-time timer passes its 0.5 s, the game-time one
            // does not advance, and the aborted one never fires.
            EngineLoop.RunSeconds(1f);
            Assert.Equal(new[] { "real" }, fired);
            PauseManager.SetPause(false);
            // Unpaused, game time reaches 0.5 s and the game-time timer fires, after the real-time
            // one.
            EngineLoop.RunSeconds(1f);
            Assert.Equal(new[] { "real", "game" }, fired);
        }
    }
}
