/*
 * Activates its GameObject on entering the chosen mode and deactivates it on leaving that mode.
 */
using UnityEngine;

namespace Zalvevex
{
    public class SetActiveOnMode : MonoBehaviour
    {
        public Mode mode;

        void Awake()
        {
            GameModeManager.ModeChanged += HandleModeChange;
        }

        void OnDestroy()
        {
            GameModeManager.ModeChanged -= HandleModeChange;
        }

        void HandleModeChange(GameMode prev, GameMode next)
        {
            if (prev == mode.ToInstance())
            {
                gameObject.SetActive(false);
            }
            // This is checked after the leave test, so a change from the mode to itself leaves the
            // object active.
            if (next == mode.ToInstance())
            {
                gameObject.SetActive(true);
            }
        }
    }
}
