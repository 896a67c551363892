using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Runs scheduled actions again and again: each one first after its delay, then every
    /// interval seconds, on unscaled time, so the runs go on while the game is paused (an ad on
    /// screen).
    /// </summary>
    public class Scheduler : MonoBehaviour
    {
        [Tooltip("Seconds between two runs of a scheduled action")]
        public float interval = 1f;

        private class Entry
        {
            public Action action;
            public float nextTime;
        }

        private readonly List<Entry> _entries = new List<Entry>();

        /// <summary>Runs action after delay seconds (0: on the next update), then every interval seconds.</summary>
        public void Schedule(Action action, float delay)
        {
            if (action == null)
            {
                return;
            }
            _entries.Add(new Entry { action = action, nextTime = Time.unscaledTime + Mathf.Max(0f, delay) });
        }

        private void Update()
        {
            float now = Time.unscaledTime;
            foreach (var entry in _entries.ToArray())
            {
                if (entry.nextTime > now)
                {
                    continue;
                }
                entry.nextTime = now + Mathf.Max(0f, interval);
                entry.action();
            }
        }
    }
}
