using System;
using System.Collections.Generic;
using Zalvevex.Common;

namespace Game.Tests
{
    /// <summary>An alert that records its showing and completes at once.</summary>
    [Serializable]
    public class TestAlert : Alert
    {
        public static readonly List<string> Shown = new List<string>();

        public string label;

        public override void Show(Action completed)
        {
            Shown.Add(label);
            completed?.Invoke();
        }
    }
}
