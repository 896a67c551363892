using UnityEngine;

namespace Zalvevex
{
    public class EnableComponentOnPause : MonoBehaviour
    {
        public bool pauseEnable;
        public MonoBehaviour component;

        private void Start()
        {
            // Subscribed until this object is destroyed, so it also acts while disabled.
            Common.PauseManager.StatusChanged += HandlePause;
        }

        private void OnDestroy()
        {
            Common.PauseManager.StatusChanged -= HandlePause;
        }

        private void HandlePause(bool isPaused)
        {
            // The component is enabled only when the pause state matches pauseEnable.
            component.enabled = (isPaused == pauseEnable);
        }
    }
}
