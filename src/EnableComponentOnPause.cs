using UnityEngine;

namespace Zalvevex
{
    public class EnableComponentOnPause : MonoBehaviour
    {
        public bool pauseEnable;
        public MonoBehaviour component;

        private void Start()
        {
            // The handler is never unsubscribed, so it outlives this object.
            Common.PauseManager.StatusChanged += HandlePause;
        }

        private void HandlePause(bool isPaused)
        {
            // The component is enabled only when the pause state matches pauseEnable.
            component.enabled = (isPaused == pauseEnable);
        }
    }
}
