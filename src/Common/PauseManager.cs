using System;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Pauses the game by stopping game time, and gives the time scale back on resume.
    /// </summary>
    public static class PauseManager
    {
        private static float _timeScale = 1f;

        public static event Action<bool> StatusChanged = delegate { };

        public static bool IsPaused { get; private set; }

        /// <summary>
        /// Setting the state it already has does nothing, so the saved time scale is never
        /// overwritten with the paused 0.
        /// </summary>
        public static void SetPause(bool isPaused)
        {
            if (isPaused == IsPaused)
                return;

            IsPaused = isPaused;
            if (isPaused)
            {
                _timeScale = Time.timeScale;
                Time.timeScale = 0f;
            }
            else
            {
                Time.timeScale = _timeScale;
            }
            StatusChanged(isPaused);
        }

        /// <summary>
        /// A new play session starts unpaused, without the listeners of the last one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetState()
        {
            IsPaused = false;
            _timeScale = 1f;
            StatusChanged = delegate { };
        }
    }
}
