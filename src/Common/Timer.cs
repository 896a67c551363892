/*
 * Runs delayed actions as coroutines on one hidden Runner object, created by the first
 * InvokeDelayed and kept across scene loads. Each call returns a Task that marks itself done just
 * before its action runs. Abort stops the coroutine and does nothing once the task is done.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Runs an action after a delay, on game time (slowed or stopped by Time.timeScale) or, with
    /// realTime, on unscaled time.
    /// </summary>
    public static class Timer
    {
        public class Task
        {
            internal Coroutine coroutine;

            public bool IsDone { get; internal set; }

            public void Abort()
            {
                if (IsDone)
                    return;
                IsDone = true;
                // If the runner's object was destroyed, for instance when quitting, only the flag
                // is set.
                if (_runner != null && coroutine != null)
                    _runner.StopCoroutine(coroutine);
            }
        }

        private class Runner : MonoBehaviour
        {
        }

        private static Runner _runner;

        public static Task InvokeDelayed(float delay, Action action, bool realTime = false)
        {
            // A destroyed runner compares equal to null here, so a new Timer object is created
            // instead.
            if (_runner == null)
            {
                var go = new GameObject("Timer");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Runner>();
            }
            var task = new Task();
            task.coroutine = _runner.StartCoroutine(Run(task, delay, action, realTime));
            return task;
        }

        private static IEnumerator Run(Task task, float delay, Action action, bool realTime)
        {
            if (realTime)
                yield return new WaitForSecondsRealtime(delay);
            else
                yield return new WaitForSeconds(delay);
            // Set before the action runs, so a call to Abort from inside the action is a no-op.
            task.IsDone = true;
            action();
        }
    }
}
