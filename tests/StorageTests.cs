using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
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
            Play.Restart(data);
            Assert.Equal(42, PersistentStorage.GetInt("test.int"));
            Assert.Equal("kick", PersistentStorage.GetString("test.string"));
            Assert.Equal(new DateTime(2026, 12, 14, 10, 0, 0), PersistentStorage.GetDate("test.date"));
            Assert.Equal(new[] { "a", "b" }, PersistentStorage.GetStringList("test.list"));

            PersistentStorage.Clear();
            Assert.False(PersistentStorage.HasKey("test.int"));
            Play.Restart(data);
            Assert.False(PersistentStorage.HasKey("test.string"));
        }

        [Fact]
        public void MissingKeysGiveTheDefaults()
        {
            Play.Start();
            Assert.Equal(DateTime.MinValue, PersistentStorage.GetDate("none"));
            Assert.True(PersistentStorage.GetBool("none", true));
            Assert.Equal(-1L, PersistentStorage.GetLong("none", -1));
            Assert.Empty(PersistentStorage.GetStringList("none"));
            Assert.Null(PersistentStorage.GetObject<Alert>("none"));
        }

        [Fact]
        public void QueuedAlertsSurviveARestartAndShowInOrder()
        {
            var data = Play.Start();
            TestAlert.Shown.Clear();
            AlertManager.Instance.EnqueueAlert(new TestAlert { label = "second" });
            AlertManager.Instance.PushAlert(new TestAlert { label = "first" });
            Play.Restart(data);

            bool done = false;
            AlertManager.Instance.ShowAll(() => done = true);
            Assert.Equal(new[] { "first", "second" }, TestAlert.Shown);
            Assert.True(done);
            Assert.True(AlertManager.Instance.IsEmpty);
        }

        [Fact]
        public void RegisteredObjectIsSavedAndHandedBackOnLoad()
        {
            var data = Play.Start();
            var alert = new TestAlert { label = "kept" };
            PersistentStorage.RegisterObject("test.object", ref alert, loaded => { });
            alert.label = "changed";
            Play.Restart(data);

            TestAlert restored = null;
            PersistentStorage.RegisterObject("test.object", ref restored, loaded => restored = loaded);
            Assert.Equal("changed", restored.label);
            PersistentStorage.SetObject<Alert>("test.object", new TestAlert { label = "reloaded" });
            PersistentStorage.Load(false);
            Assert.Equal("reloaded", restored.label);
        }

        [Fact]
        public void TimerRunsOnGameTimeUnlessRealTimeAndCanBeAborted()
        {
            Play.Start();
            var fired = new List<string>();
            Timer.InvokeDelayed(0.5f, () => fired.Add("game"));
            Timer.InvokeDelayed(0.5f, () => fired.Add("real"), true);
            var aborted = Timer.InvokeDelayed(0.1f, () => fired.Add("aborted"), true);
            aborted.Abort();
            // The kicker drives the time scale each frame; a pause stops game time.
            PauseManager.SetPause(true);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(new[] { "real" }, fired);
            PauseManager.SetPause(false);
            EngineLoop.RunSeconds(1f);
            Assert.Equal(new[] { "real", "game" }, fired);
        }
    }
}
